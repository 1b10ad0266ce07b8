/*
 * One menu entry: sort position, title, link and image name; the title can only be set.
 */
namespace ElneRex
{
	public class MenuItem
	{
		public int sort { get; set; }

		private string _Title;
		public string title
		{
			set
			{
				this._Title = value;
			}
		}
		public string Url { get; set; }
		public string imageName { get; set; }
	}
}
