/*
 * Holds a codex link entry made of a phrase, fixed text and a dated history of dynamic text
 * updates. The constructor seeds the history with one entry. GetText joins the static text with
 * either the newest update or the update for a given date.
 */
using System.Collections.Generic;

public class DynamicCodexEntryDetails
{
	public string DateOfEntry;
	public string Text;
}

public class TextLinkInfoDetails
{
	public string PhraseToLink { get; private set; }
	public string StaticText { get; private set; }
	private List<DynamicCodexEntryDetails> DynamicText = new List<DynamicCodexEntryDetails>();

	public TextLinkInfoDetails(string phrase, string staticText, string dynamicText, string date)
	{
		DynamicCodexEntryDetails de = new DynamicCodexEntryDetails();
		// An empty date is stored as "Default", so GetText can still find this entry by that
		// string.
		if(date == ""){date = "Default";}
		de.DateOfEntry = date;
		de.Text = dynamicText;
		DynamicText.Add(de);	
		this.PhraseToLink = phrase;
		this.StaticText = staticText;
	}
	
	public IList<DynamicCodexEntryDetails> GetEntryUpdates()
	{
		return this.DynamicText.AsReadOnly();
	}

	public void AddDynamicText(string txt)
	{
		AddDynamicText(txt,WorldInfo.Instance.GetDateStringSimple());
	}

	public void AddDynamicText(string txt, string date)
	{
		// An update whose text equals the newest entry is skipped, so repeated identical calls add
		// only one entry. Text matching an older entry can still be added again.
		if (this.DynamicText.Count > 0 && this.DynamicText[this.DynamicText.Count - 1].Text == txt) {
			return;
		}
		DynamicCodexEntryDetails de = new DynamicCodexEntryDetails();
		de.DateOfEntry = date;
		de.Text = txt;
		this.DynamicText.Add(de);	
	}

	public string GetText()
	{
		return GetText("");
	}

	/// <summary>
	/// An empty date returns the newest update. If a date is given but no entry matches, only the
	/// static text is returned.
	/// </summary>
	public string GetText(string date)
	{
		int indexToGrab = this.DynamicText.Count-1;
		if(date != "" && this.DynamicText.Count > 0){indexToGrab = this.DynamicText.FindIndex(d => d.DateOfEntry == date);}
		if (indexToGrab >= 0) {
			return this.StaticText + " " + this.DynamicText[indexToGrab].Text;
		}
		return this.StaticText;
	}
}
