/*
 * Pairs a display text with an integer Value; ToString returns the text, which list controls show.
 */
namespace TaFeTaListeRC
{
	/// <summary>
	/// Description résumée de myItems.
	/// </summary>
	public class myItems
	{
	
		private string _Display;
		public int Value ;
		public myItems()
		{
			_Display = "";
		}
		public string Display 
		{
			get { return _Display; }
			set {_Display = value; }
		}
		public override string ToString()
		{
			return _Display ; 		
		}
	}
}
