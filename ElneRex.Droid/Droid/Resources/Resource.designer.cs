// Made from the ids that aapt gave these resources (aapt package -m).
namespace ElneRex
{
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int cart = 0x7f020000;
			public const int gogologo = 0x7f020001;
			public const int gps = 0x7f020002;
			public const int login = 0x7f020003;
			public const int logout = 0x7f020004;
			public const int pizza = 0x7f020005;
		}

		public partial class Id
		{
			public const int Satellite = 0x7f050000;
		}

		public partial class Layout
		{
			public const int SatelliteRenderer = 0x7f030000;
		}

		public partial class String
		{
			public const int gcm_defaultSenderId = 0x7f040000;
		}
	}
}
