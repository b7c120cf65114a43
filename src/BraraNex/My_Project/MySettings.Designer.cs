namespace BraraNex.My {
    using System.CodeDom.Compiler;
    using System.ComponentModel;

    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal sealed class MySettings : System.Configuration.ApplicationSettingsBase {

        private static MySettings defaultInstance = ((MySettings)(System.Configuration.ApplicationSettingsBase.Synchronized(new MySettings())));

        public MySettings() {
        }

        public static MySettings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
