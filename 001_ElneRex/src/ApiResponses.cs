namespace ElneRex
{
	public class ApiResponses
	{
		/// <summary>
		/// Properties are get-only over private fields, so values are read only if the deserializer
		/// fills the fields.
		/// </summary>
		public class  SendTokenResponse
		{
			private string _info;
			private int _success;
			public string info { get { return this._info; } }

			public int success { get { return this._success; } }
		}

		public class Menu
		{
			private string _title;
			public string title { get { return this._title; } }

			private string _url;
			public string url { get { return this._url; } }

			private string _icon;
			public string icon { get { return this._icon; } }
		}
	}
}
