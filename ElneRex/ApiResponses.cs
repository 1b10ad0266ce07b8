using System.Runtime.Serialization;

namespace ElneRex
{
	public class ApiResponses
	{
		/// <summary>
		/// Properties are get-only over private fields; the deserializer fills the fields through
		/// their data member names.
		/// </summary>
		[DataContract]
		public class  SendTokenResponse
		{
			[DataMember(Name = "info")]
			private string _info;
			[DataMember(Name = "success")]
			private int _success;
			public string info { get { return this._info; } }

			public int success { get { return this._success; } }
		}

		[DataContract]
		public class Menu
		{
			[DataMember(Name = "title")]
			private string _title;
			public string title { get { return this._title; } }

			[DataMember(Name = "url")]
			private string _url;
			public string url { get { return this._url; } }

			[DataMember(Name = "icon")]
			private string _icon;
			public string icon { get { return this._icon; } }
		}
	}
}
