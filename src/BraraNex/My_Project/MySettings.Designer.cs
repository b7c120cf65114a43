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

        [System.Configuration.ApplicationScopedSettingAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.Configuration.DefaultSettingValueAttribute("203.0.113.17")]
        public string ServerIP {
            get {
                return ((string)(this["ServerIP"]));
            }
        }

        [System.Configuration.ApplicationScopedSettingAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.Configuration.DefaultSettingValueAttribute("30143")]
        public int ServerPort {
            get {
                return ((int)(this["ServerPort"]));
            }
        }
    }
}
