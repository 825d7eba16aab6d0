/*
 * Pairs a thumbnail's file path, empty by default, with its Image; ImageLoader caches ThumbPath
 * and passes the whole bean to its UI delegate.
 */
using System.Drawing;
namespace ZallaRia.bean
{
	public class ThumbBean
	{
		private string thumbPath = string.Empty;
		private Image thumbImage;
		public string ThumbPath
		{
			get
			{
				return this.thumbPath;
			}
			set
			{
				this.thumbPath = value;
			}
		}
		public Image ThumbImage
		{
			get
			{
				return this.thumbImage;
			}
			set
			{
				this.thumbImage = value;
			}
		}
	}
}
