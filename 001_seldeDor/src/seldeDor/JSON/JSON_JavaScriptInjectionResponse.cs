/*
 * Payload describing the app, the device and the user, with optional sections for GPS, QR, NFC,
 * connectivity, colour template, access token and signing pad. The constructor fills the app and
 * device fields when the object is created, so a fresh instance already carries them. Everything
 * else stays null until it is set. Enum-typed fields are hidden from serialization and exposed
 * through integer properties. Most wire names are set explicitly in lower camel case.
 */
using caltaVo;
using caltaVo.JSON;
using seldeDor.utils;
using System;

namespace seldeDor.JSON
{
    [System.Runtime.Serialization.DataContract]
    public class JSON_JavaScriptInjectionResponse : AbstractJSONSerializable<JSON_JavaScriptInjectionResponse> 
    {
        public JSON_JavaScriptInjectionResponse()
        {
            // Fixed value set on every new instance. AppApiVersion is a separate field and is not
            // set here.
            ApiVersion = "1.00";
            // Before CaltaVo is initialized, AppName comes from the platform and both pseudo
            // identifiers stay null.
            if (CaltaVo.IsInitialized)
            {
                AppName = CaltaVo.Settings.AppID;
                PseudoUniqueIdentifierDevice = CaltaVo.CurrentDevice.PseudoOSOwnIdentifier;
                PseudoUniqueIdentifierOwn = caltaVo.utils.ZalnolixDevice.PseudoGuidIdentifier;
            }
            else
            {
                AppName = Xamarin.Essentials.AppInfo.Name;
            }

            // UserName is set only when CaltaVo.CurrentUser is not null.
            if (CaltaVo.CurrentUser != null)
            {
                UserName = CaltaVo.CurrentUser.UserName;
            }
            // Version and build strings always come from the platform app info, whether or not
            // CaltaVo is initialized.
            Version = Xamarin.Essentials.AppInfo.VersionString;
            Build = Xamarin.Essentials.AppInfo.BuildString;
            // Only Android is checked, so every other platform is reported as iOS.
            DeviceSystem = Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.Android ? ZalnolixOS.Android : ZalnolixOS.iOS;
            OSVersion = Xamarin.Essentials.DeviceInfo.VersionString;
        }




        [System.Runtime.Serialization.DataMember(Name = "apiVersion")]
        public System.String ApiVersion { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "appApiVersion")]
        public System.String AppApiVersion { get; set; } // appApiVersion
        [System.Runtime.Serialization.DataMember(Name = "id")]
        public System.String ID { get; set; } // id
        [System.Runtime.Serialization.DataMember(Name = "appName")]
        public System.String AppName { get; set; } // appName
        [System.Runtime.Serialization.DataMember(Name = "tapBezeichnung")]
        public System.String TapBezeichnung { get; set; } // tapBezeichnung
        [System.Runtime.Serialization.DataMember(Name = "version")]
        public System.String Version { get; set; } // version
        [System.Runtime.Serialization.DataMember(Name = "build")]
        public System.String Build { get; set; } // build
        [System.Runtime.Serialization.DataMember(Name = "osVersion")]
        public System.String OSVersion { get; set; } // osVersion
        /// <summary>
        /// Sent as the ZalnolixOS number; any int casts back without error.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "deviceSystem")]
        public System.Int32 DeviceSystemAsInt 
        {
            get
            {
                return (int)DeviceSystem;
            }
            set
            {
                DeviceSystem = (ZalnolixOS)value;
            }
        }



        [System.Runtime.Serialization.DataMember(Name = "username")]
        public System.String UserName { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "message")]
        public System.String Message { get; set; } // message
        /// <summary>
        /// ResultCode travels as an ErrorManagment.ErrorCode number under "resultCode". An incoming
        /// value is cast without a check.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "resultCode")]
        public System.Int32 ResultCodeAsInt 
        {
            get
            {
                return (int)ResultCode;
            }
            set
            {
                ResultCode = (ErrorManagment.ErrorCode)value;
            }
        }
        [System.Runtime.Serialization.DataMember(Name = "callbackResolveKey")]
        public System.String CallbackResolveKey { get; set; }
        /// <summary>
        /// Both identifiers are sent under their exact property names: this one is named
        /// explicitly, and the next gets its name by default.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "PseudoUniqueIdentifierOwn")]
        public System.String PseudoUniqueIdentifierOwn { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public System.String PseudoUniqueIdentifierDevice { get; set; }
        /// <summary>
        /// The constructor never fills the feature sections; each stays null until code sets it.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "GPS")]
        public JSON_JavaScriptInjectionGPS GPS { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "QR")]
        public JSON_JavaScriptInjectionQRCode QRCode { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "NFC")]
        public JSON_JavaScriptINjectionNFC NFC { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Connectivity")]
        public JSON_JavaScriptInjectionConnectivity Connectivity { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "ColorTemplate")]
        public JSON_JavaScriptInjectionColorTemplate ColorTemplate { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "AccessToken")]
        public JSON_JavaScriptInjectionAccessToken AccessToken { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "SigningPad")]
        public JSON_JavaScriptInjectionSignaturPad SigningPad { get; set; }

        /// <summary>
        /// Not serialized directly; DeviceSystemAsInt carries it.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public ZalnolixOS DeviceSystem { get; set; }
        /// <summary>
        /// Not serialized directly; ResultCodeAsInt carries it.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public ErrorManagment.ErrorCode ResultCode { get; set; }
    }
}
