using System.Windows.Forms;

namespace PelroVan.Addin.swPwrPak
{
	/// <summary>
	/// This class pairs a display string with an integer value, useful for adding values
	/// in a ListBox or ComboBox control.
	/// </summary>
	public class cListBoxPair
	{
		/// <summary>
		/// Display text and value are set only by the constructor, so a pair never changes after it
		/// is added to a list.
		/// </summary>
		private int myValue;
		private string myDisplay;
		
		/// <summary>
		/// The constructor takes the display text, which will be returned when calling the ToString()
		/// method, and the value.
		/// </summary>
		public cListBoxPair(string sDisplay, int nValue)
		{
			myValue = nValue;
			myDisplay = sDisplay;
		}

		/// <summary>
		/// This is a read-only property that returns the value of the object.
		/// </summary>
		public int Value { get { return myValue;} }

		/// <summary>
		/// This is a read-only property that returns the display text of the object.
		/// </summary>
		public string Display { get { return myDisplay; } }

		/// <summary>
		/// This is overridden to display the Display value in the listbox or combobox. 
		/// </summary>
		public override string ToString()
		{
			return this.myDisplay;
		}
	}
}
