namespace caltaVo.Droid
{
	public partial class Resource
	{
		public partial class Style
		{
			static Style()
			{
				// Refreshes resource identifier values before any Style member is read.
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			/// <summary>
			/// Private constructor prevents instances; members are accessed statically.
			/// </summary>
			private Style()
			{
			}
		}
	}
}
