#pragma warning disable 1591

namespace caltaVo.Droid {
	
	
	/// <summary>Helper for accessing Android resource identifiers.</summary>
	public partial class Resource {
		
		public partial class Styleable {
			
			private Styleable() {
			}
		}
		
		public class Xml {
			/// <summary>File: Resources/xml/file_paths.xml</summary>
			public const int file_paths = 2131820544;
			
			/// <summary>File: Resources/xml/image_share_filepaths.xml</summary>
			public const int image_share_filepaths = 2131820545;
			
			/// <summary>File: Resources/xml/standalone_badge.xml</summary>
			public const int standalone_badge = 2131820546;
			
			/// <summary>File: Resources/xml/standalone_badge_gravity_bottom_end.xml</summary>
			public const int standalone_badge_gravity_bottom_end = 2131820547;
			
			/// <summary>File: Resources/xml/standalone_badge_gravity_bottom_start.xml</summary>
			public const int standalone_badge_gravity_bottom_start = 2131820548;
			
			/// <summary>File: Resources/xml/standalone_badge_gravity_top_start.xml</summary>
			public const int standalone_badge_gravity_top_start = 2131820549;
			
			/// <summary>File: Resources/xml/standalone_badge_offset.xml</summary>
			public const int standalone_badge_offset = 2131820550;
			
			/// <summary>File: Resources/xml/xamarin_essentials_fileprovider_file_paths.xml</summary>
			public const int xamarin_essentials_fileprovider_file_paths = 2131820551;
			
			static Xml() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
	}
}
#pragma warning restore 1591
