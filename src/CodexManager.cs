/*
 * Drives a codex browsing panel. On Awake it hides all three page templates, moves the panel to
 * its origin and fills a scrollable list with one expandable item for each top-level category that
 * has a visible entry. Selecting an entry, or calling ForceToPage with an ID, goes through
 * _setPage, which hides all templates and then shows one: the enemy layout, the journal layout or
 * the basic layout. The journal layout shares PagesText and CurPage with the page buttons.
 * SetupPages indexes PagesText, so the list must be filled before that call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CodexManager : InputHandlerBase, IPointerClickHandler
{
	public TextInput SearchFieldText;

	private TextLinkInfoDetails CurrentTextLinkInfoDetails;

	public ExpandableListItem CategoryPrefab;

	public SimpleListItem EntryPrefab;

	[SerializeField]
	private TioScrollRect CategoryList;

	[SerializeField]
	private TextMeshProUGUI HeaderText;

	[SerializeField]
	private GameObject BasicTemplate;

	[SerializeField]
	private TextMeshProUGUI BasicHeader;

	[SerializeField]
	private TextMeshProUGUI BasicTextDescription;

	[SerializeField]
	private Image BasicImage;

	[SerializeField]
	private GameObject EnemyTemplate;

	[SerializeField]
	private Transform Resists;

	[SerializeField]
	private Transform Immunities;

	[SerializeField]
	private Transform Vulnerabilities;

	[SerializeField]
	private Image EnemyImage;

	[SerializeField]
	private TextMeshProUGUI[] Abilities;

	[SerializeField]
	private TextMeshProUGUI[] Passives;

	[SerializeField]
	private TextMeshProUGUI EnemyName;

	[SerializeField]
	private TextMeshProUGUI Description;

    [SerializeField]
    private GameObject JournalTemplate;

    [SerializeField]
    private TextMeshProUGUI JournalHeader;

    [SerializeField]
    private TextMeshProUGUI JournalDescription;

    /// <summary>
    /// Ordered journal pages. SetupPages reads index CurPage or index 0, so this must hold at least
    /// one string when SetupPages runs. SetJournalText replaces the list and SetItem appends to it.
    /// </summary>
    private List<string> PagesText = new List<string>();

    [SerializeField]
    public GameObject PrevButton;

    [SerializeField]
    public GameObject NextButton;

    [SerializeField]
    private TextMeshProUGUI PaperPageText;

    /// <summary>
    /// Zero-based index into PagesText. The next and previous handlers only move it within 0 to
    /// Count-1.
    /// </summary>
    private int CurPage;

    public void Awake()
    {
        BasicTemplate.SetActive(false);
        EnemyTemplate.SetActive(false);
        JournalTemplate.SetActive(false);
        HeaderText.SetText("Codex");
        base.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        OnSearchFieldTextChange();
        RebuildList();
    }

    public override void OnEnable()
	{
		base.OnEnable();
		HasSoloFocus = true;
		Hints.Add(new HintObject("Cancel", "Close"));
		UpdateHints();
		AddCloseOnCancel();
	}

	protected override void OnCloseButton()
	{
		base.OnCloseButton();
		// The panel's GameObject is destroyed after base close handling, so state such as
		// PagesText and CurPage does not carry over to a later instance.
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void RebuildList()
	{
		// Destroy is deferred until the end of the frame, so old rows stay children during this
		// pass and new rows are appended after them.
		foreach (Transform item in CategoryList.content.transform)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		List<CodexCategory> categories = CodexDatabase.Instance.Tree.CodexRoot.Categories;
		for (int i = 0; i < categories.Count; i++)
		{
			// A category gets a row if any of its own entries is visible. If none is, it still
			// gets a row when an entry in a direct subcategory is visible; deeper levels are not
			// checked. Example: a category with no visible entries and one subcategory holding a
			// visible entry still gets a row.
			bool hasVisibleEntry = false;
			if (categories[i].Entries.FirstOrDefault((CodexEntry e) => e.Visible) == null)
			{
				if (categories[i].Categories.Count > 0)
				{
					foreach (CodexCategory category in categories[i].Categories)
					{
						if (category.Entries.FirstOrDefault((CodexEntry e) => e.Visible) != null)
						{
							hasVisibleEntry = true;
							break;
						}
					}
				}
			}
			else
			{
				hasVisibleEntry = true;
			}
			if (hasVisibleEntry)
			{
				ExpandableListItem categoryItem = UnityEngine.Object.Instantiate(CategoryPrefab, CategoryList.content).GetComponent<ExpandableListItem>();
				((RectTransform)categoryItem.transform).sizeDelta = new Vector2(426f, 38f);
				categoryItem.SetInfo(categories[i], this);
			}
		}
	}

	public void EntrySelected(GridListItem element, PointerEventData eventData)
	{
		// Only SimpleListItem elements whose Data is a CodexEntry open a page; any other click is
		// ignored.
		if (element is SimpleListItem && (element as SimpleListItem).Data is CodexEntry)
		{
			CodexEntry entry = (element as SimpleListItem).Data as CodexEntry;
			_setPage(entry);
		}
	}

	public void ForceToPage(string id)
	{
		// The dictionary indexer throws KeyNotFoundException when the ID is unknown.
		_setPage(CodexDatabase.Instance.Tree.AllEntriesById[id]);
	}

	private void _setPage(CodexEntry entry)
	{
		EnemyTemplate.SetActive(false);
		BasicTemplate.SetActive(false);
		JournalTemplate.SetActive(false);
		// The enemy check comes first. An entry whose ID equals an EnemyIds name uses the enemy
		// layout even if its Template is "Journal".
		if (Enum.GetNames(typeof(EnemyIds)).Contains(entry.ID))
		{
			UseEnemyTemplate(entry);
		}
		else if (entry.Template == "Journal")
		{
			UseJournalTemplate(entry);
		}
		else
		{
			UseBasicTemplate(entry);
		}
	}

	private void UseJournalTemplate(CodexEntry entry)
	{
		JournalTemplate.SetActive(true);
		JournalHeader.SetText(entry.Name);
		SetJournalText(entry);
	}

	private void UseBasicTemplate(CodexEntry entry)
	{
		BasicTemplate.SetActive(true);
		BasicHeader.SetText(entry.Name);
		BasicTextDescription.SetText(entry.Description);
		// The image stays hidden until the load callback shows it, and a null or empty Image name
		// never shows it. Example: Image "map" loads DATA_FOLDER + "Codex/map.png". The catch only
		// covers exceptions thrown synchronously by LoadDynamicImage.
		BasicImage.gameObject.SetActive(false);
		if (entry.Image != "" && entry.Image != null)
		{
			try
			{
				Loader.Instance.LoadDynamicImage(GlobalPrefabs.Instance.DATA_FOLDER + "Codex/" + entry.Image + ".png", _doneLoadingBgImage);
			}
			catch (Exception)
			{
				BasicImage.enabled = false;
			}
		}
	}

	private void _doneLoadingBgImage(Sprite sprite, string[] meta, GameObject[] objects)
	{
		BasicImage.gameObject.SetActive(true);
		BasicImage.overrideSprite = sprite;
		// Sizes the image to the sprite's pixel dimensions.
		BasicImage.SetNativeSize();
	}

	public void SetCurrentEntry(string entry)
	{
		CurrentTextLinkInfoDetails = CodexDatabase.Instance.GetLinkInfo(entry);
		UpdateEntryText(CurrentTextLinkInfoDetails);
	}

	public void OnClose()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
	}

	private void UseEnemyTemplate(CodexEntry entry)
	{
		EnemyTemplate.SetActive(true);
		string enemyId = entry.ID;
		// A BaseEnemy is built for the ID to read its resist, vulnerability and immunity lists.
		// Its stage prefab is then instantiated at (-9999, -9999), and the sprite is taken from
		// the first SpriteRenderer among its children.
		BaseEnemy baseEnemy = Utility.AddEnemyToObject(null, Utility.GetEnumFromString<EnemyIds>(enemyId), true, EnemyVariantType.Normal, true);
		Sprite sprite = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset(baseEnemy.ResourceObject, BundleEnum.Enemies), new Vector3(-9999f, -9999f, 0f), Quaternion.identity).GetComponent<BaseUnitStageObject>().GetComponentInChildren<SpriteRenderer>().sprite;
		EnemyImage.overrideSprite = sprite;
		EnemyImage.rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		// Icons from the previously shown enemy are removed before the new ones are added; the
		// removal takes effect at the end of the frame.
		foreach (Transform resist in Resists)
		{
			UnityEngine.Object.Destroy(resist.gameObject);
		}
		foreach (Transform vulnerability in Vulnerabilities)
		{
			UnityEngine.Object.Destroy(vulnerability.gameObject);
		}
		foreach (Transform immunity in Immunities)
		{
			UnityEngine.Object.Destroy(immunity.gameObject);
		}
		foreach (ResistType resistType in baseEnemy.mResists)
		{
			UiElementWithTooltip resistIcon = Utility.GetDebuffIconImage(resistType);
			resistIcon.transform.SetParent(Resists, worldPositionStays: false);
			resistIcon.SetTooltip(Resist.GetNameFromEnum(resistType) + "\n\n" + Resist.GetDescriptionFromEnum(resistType));
		}
		foreach (ResistType vulnerabilityType in baseEnemy.mVulnerabilities)
		{
			UiElementWithTooltip vulnerabilityIcon = Utility.GetDebuffIconImage(vulnerabilityType);
			vulnerabilityIcon.transform.SetParent(Vulnerabilities, worldPositionStays: false);
			vulnerabilityIcon.SetTooltip(Resist.GetNameFromEnum(vulnerabilityType) + "\n\n" + Resist.GetDescriptionFromEnum(vulnerabilityType));
		}
		foreach (ResistType immunityType in baseEnemy.mImmunities)
		{
			UiElementWithTooltip immunityIcon = Utility.GetDebuffIconImage(immunityType);
			immunityIcon.transform.SetParent(Immunities, worldPositionStays: false);
			immunityIcon.SetTooltip(Resist.GetNameFromEnum(immunityType) + "\n\n" + Resist.GetDescriptionFromEnum(immunityType));
		}
		// Only the vulnerability section's parent is hidden when its list is empty; the resist and
		// immunity sections stay shown even when empty.
		Vulnerabilities.transform.parent.gameObject.SetActive(baseEnemy.mVulnerabilities.Count > 0);
		// Each slot shows the ability at the same index, and slots without an ability are hidden
		// through their parent. Abilities beyond the slot count are not shown. Example: with 4
		// slots and 2 abilities, slots 0 and 1 show and the parents of slots 2 and 3 are hidden.
		// Passives follow the same rule below.
		for (int i = 0; i < Abilities.Length; i++)
		{
			if (i < entry.Abilities.Count)
			{
				Abilities[i].transform.parent.gameObject.SetActive(true);
				Abilities[i].gameObject.SetActive(true);
				Abilities[i].SetText(entry.Abilities[i].Name);
				Abilities[i].GetComponent<UiElementWithTooltip>().SetTooltip(entry.Abilities[i].Description);
			}
			else
			{
				Abilities[i].transform.parent.gameObject.SetActive(false);
			}
		}
		for (int j = 0; j < Passives.Length; j++)
		{
			if (j < entry.Passives.Count)
			{
				Passives[j].transform.parent.gameObject.SetActive(true);
				Passives[j].gameObject.SetActive(true);
				Passives[j].SetText(entry.Passives[j].Name);
				Passives[j].GetComponent<UiElementWithTooltip>().SetTooltip(entry.Passives[j].Description);
			}
			else
			{
				Passives[j].transform.parent.gameObject.SetActive(false);
			}
		}
		EnemyName.SetText(entry.Name);
		Description.SetText(entry.Description);
		StartCoroutine(_yooooo());
	}

	private IEnumerator _yooooo()
	{
		// Shifts the enemy template up one unit and restores it after the frame ends, so the net
		// position change is zero.
		RectTransform rt = EnemyTemplate.transform as RectTransform;
		rt.anchoredPosition += new Vector2(0f, 1f);
		yield return new WaitForEndOfFrame();
		rt.anchoredPosition += new Vector2(0f, -1f);
	}

	private void UpdateEntryText(TextLinkInfoDetails entry)
	{
		CurrentTextLinkInfoDetails = entry;
		string text = "";
		IList<DynamicCodexEntryDetails> entryUpdates = entry.GetEntryUpdates();
		for (int i = 0; i < entryUpdates.Count; i++)
		{
			if (entryUpdates[i].DateOfEntry != "")
			{
				text = text + "<link=" + entryUpdates[i].DateOfEntry + ">" + entryUpdates[i].DateOfEntry + "</link>\n";
			}
		}
	}

	public void OnSearchFieldTextChange()
	{
		List<TextLinkInfoDetails> topics = CodexDatabase.Instance.GetTopics(SearchFieldText.GetDisplayText());
		string text = "";
		for (int i = 0; i < topics.Count; i++)
		{
			text = text + "<link=" + topics[i].PhraseToLink + ">" + topics[i].PhraseToLink + "</link>\n";
		}
	}

	public void SetJournalText(CodexEntry entry) {
		// CurPage is reset before the pages are replaced, so SetupPages never indexes past a
		// shorter list.
		CurPage = 0;
		string text = entry.Name;
		string description = entry.Description;
		text = Utility.ReplaceTagsInStringForDialogue(ScriptedSceneUiPanel.ParseText(text));
		// The description is parsed, tags are replaced, and the result is split on the |NEXTPAGE|
		// marker. StringSplitOptions.None keeps empty pages, so "A|NEXTPAGE||NEXTPAGE|B" gives
		// three pages with an empty middle one. Split returns at least one element, so PagesText
		// is never empty here.
		List<string> pages = new List<string>(Utility.ReplaceTagsInStringForDialogue(ScriptedSceneUiPanel.ParseText(description)).Split(new string[1] { "|NEXTPAGE|" }, StringSplitOptions.None));
		// The panel-wide HeaderText takes the parsed name, while UseJournalTemplate has already
		// set JournalHeader to the raw name.
		HeaderText.SetText(text);
		PagesText = pages;
		SetupPages();
	}

	public void SetItem(ReadableItem item)
	{
		HeaderText.SetText(item.itemName);
		// Appends without clearing PagesText or resetting CurPage, so pages from earlier calls
		// stay ahead of this item's text.
		PagesText.AddRange(item.LongFormText);
		SetupPages();
	}

	public void OnNextJournalPage()
	{
		// Advances only when a later page exists. Example: with 3 pages and CurPage 2, nothing
		// changes.
		if (CurPage + 1 < PagesText.Count)
		{
			CurPage++;
			SetupPages();
		}
	}

	public void OnPrevJournalPage()
	{
		if (CurPage - 1 >= 0)
		{
			CurPage--;
            SetupPages();
        }
	}

    private void SetupPages()
    {
        // With several pages, the counter uses the translation "tio_PageNum" with the one-based
        // page number and the total. Example: CurPage 1 of 3 passes "2" and "3". With one page,
        // page 0 is shown, the counter is cleared and both buttons are hidden; this branch throws
        // if PagesText is empty.
        if (PagesText.Count > 1)
        {
            JournalDescription.SetText(PagesText[CurPage]);
            PrevButton.SetActive(CurPage >= 1);
            NextButton.SetActive(CurPage + 1 < PagesText.Count);
            PaperPageText.SetText(LocalizationManager.GetTranslation("tio_PageNum", (CurPage + 1).ToString(), PagesText.Count.ToString(), true, 0, true, false, null, null));
        }
        else
        {
            JournalDescription.SetText(PagesText[0]);
            PaperPageText.SetText("");
            PrevButton.SetActive(false);
            NextButton.SetActive(false);
        }
    }
}
