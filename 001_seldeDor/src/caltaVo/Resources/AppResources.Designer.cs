namespace caltaVo.Resources {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("caltaVo.Resources.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AppRealisierung_CommercialRegister {
            get {
                return ResourceManager.GetString("AppRealisierung_CommercialRegister", resourceCulture);
            }
        }
        
        internal static string AppRealisierung_Owner {
            get {
                return ResourceManager.GetString("AppRealisierung_Owner", resourceCulture);
            }
        }
        
        internal static string AppRealisierung_RegisterdOffice {
            get {
                return ResourceManager.GetString("AppRealisierung_RegisterdOffice", resourceCulture);
            }
        }
        
        internal static string AppRealisierung_VATID {
            get {
                return ResourceManager.GetString("AppRealisierung_VATID", resourceCulture);
            }
        }
        
        internal static string APPrealization {
            get {
                return ResourceManager.GetString("APPrealization", resourceCulture);
            }
        }
        
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        internal static string Contact {
            get {
                return ResourceManager.GetString("Contact", resourceCulture);
            }
        }
        
        internal static string DataProtection {
            get {
                return ResourceManager.GetString("DataProtection", resourceCulture);
            }
        }
        
        internal static string Dutch {
            get {
                return ResourceManager.GetString("Dutch", resourceCulture);
            }
        }
        
        internal static string English {
            get {
                return ResourceManager.GetString("English", resourceCulture);
            }
        }
        
        internal static string Error_WebViewNoConnection {
            get {
                return ResourceManager.GetString("Error_WebViewNoConnection", resourceCulture);
            }
        }
        
        internal static string ErrorReport {
            get {
                return ResourceManager.GetString("ErrorReport", resourceCulture);
            }
        }
        
        internal static string ErrorReport_Description {
            get {
                return ResourceManager.GetString("ErrorReport_Description", resourceCulture);
            }
        }
        
        internal static string German {
            get {
                return ResourceManager.GetString("German", resourceCulture);
            }
        }
        
        internal static string Image_Flag {
            get {
                return ResourceManager.GetString("Image_Flag", resourceCulture);
            }
        }
        
        internal static string Impressum {
            get {
                return ResourceManager.GetString("Impressum", resourceCulture);
            }
        }
        
        internal static string Lizenz {
            get {
                return ResourceManager.GetString("Lizenz", resourceCulture);
            }
        }
        
        internal static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        internal static string Login_Error {
            get {
                return ResourceManager.GetString("Login_Error", resourceCulture);
            }
        }
        
        internal static string Login_ErrorInvalid {
            get {
                return ResourceManager.GetString("Login_ErrorInvalid", resourceCulture);
            }
        }
        
        internal static string Login_ErrorPassword {
            get {
                return ResourceManager.GetString("Login_ErrorPassword", resourceCulture);
            }
        }
        
        internal static string Login_ErrorUser {
            get {
                return ResourceManager.GetString("Login_ErrorUser", resourceCulture);
            }
        }
        
        internal static string Login_Logout {
            get {
                return ResourceManager.GetString("Login_Logout", resourceCulture);
            }
        }
        
        internal static string Login_TextForgotPassword {
            get {
                return ResourceManager.GetString("Login_TextForgotPassword", resourceCulture);
            }
        }
        
        internal static string Login_TextPassword {
            get {
                return ResourceManager.GetString("Login_TextPassword", resourceCulture);
            }
        }
        
        internal static string Login_TextRegister {
            get {
                return ResourceManager.GetString("Login_TextRegister", resourceCulture);
            }
        }
        
        internal static string Login_TextStayLoggedIn {
            get {
                return ResourceManager.GetString("Login_TextStayLoggedIn", resourceCulture);
            }
        }
        
        internal static string Login_TextTitleLoginWith {
            get {
                return ResourceManager.GetString("Login_TextTitleLoginWith", resourceCulture);
            }
        }
        
        internal static string Login_TextUsername {
            get {
                return ResourceManager.GetString("Login_TextUsername", resourceCulture);
            }
        }
        
        internal static string Managment {
            get {
                return ResourceManager.GetString("Managment", resourceCulture);
            }
        }
        
        internal static string Notification {
            get {
                return ResourceManager.GetString("Notification", resourceCulture);
            }
        }
        
        internal static string Notification_BaseGroupDescription {
            get {
                return ResourceManager.GetString("Notification_BaseGroupDescription", resourceCulture);
            }
        }
        
        internal static string Notification_Description {
            get {
                return ResourceManager.GetString("Notification_Description", resourceCulture);
            }
        }
        
        internal static string Notification_ErrorAuthentification {
            get {
                return ResourceManager.GetString("Notification_ErrorAuthentification", resourceCulture);
            }
        }
        
        internal static string Notification_ErrorGeneral {
            get {
                return ResourceManager.GetString("Notification_ErrorGeneral", resourceCulture);
            }
        }
        
        internal static string Notification_Result {
            get {
                return ResourceManager.GetString("Notification_Result", resourceCulture);
            }
        }
        
        internal static string Notification_ResultBoxTitle {
            get {
                return ResourceManager.GetString("Notification_ResultBoxTitle", resourceCulture);
            }
        }
        
        internal static string Notification_Send {
            get {
                return ResourceManager.GetString("Notification_Send", resourceCulture);
            }
        }
        
        internal static string Notification_TargetGroups {
            get {
                return ResourceManager.GetString("Notification_TargetGroups", resourceCulture);
            }
        }
        
        internal static string Notification_Title_SettingsPushPage {
            get {
                return ResourceManager.GetString("Notification_Title_SettingsPushPage", resourceCulture);
            }
        }
        
        internal static string Notifications_Message {
            get {
                return ResourceManager.GetString("Notifications_Message", resourceCulture);
            }
        }
        
        internal static string Notifications_SendingTime {
            get {
                return ResourceManager.GetString("Notifications_SendingTime", resourceCulture);
            }
        }
        
        internal static string Notifications_Title {
            get {
                return ResourceManager.GetString("Notifications_Title", resourceCulture);
            }
        }
        
        internal static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        internal static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        internal static string WebCache {
            get {
                return ResourceManager.GetString("WebCache", resourceCulture);
            }
        }
        
        internal static string WebCache_Description {
            get {
                return ResourceManager.GetString("WebCache_Description", resourceCulture);
            }
        }
    }
}
