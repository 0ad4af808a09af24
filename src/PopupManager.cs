using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// This singleton class manages all generic popups. If you need to instantiate
// a popup, ask the singleton by calling the pattern below and then use that popup
// object to set the features you desire:
// GenPop popup = PopupManager.Instance.SpawnGenPop(...);
// popup.DoWhateverYouNeedToWithIt();
public class PopupManager : MonoBehaviour
{
    /// <summary>
    /// Found lazily. FindObjectOfType runs only while the cache is null, which includes after the
    /// instance is destroyed.
    /// </summary>
    private static PopupManager _instance;

    public delegate void PopupButtonCallback();

    public static int DEFAULT_POP_SIZE = 600;
    private List<GenPop> mCurrentPop = new List<GenPop>();

    public static PopupManager Instance
    {
        get
        {
            if ( _instance == null )
            {
                _instance = FindObjectOfType( typeof( PopupManager ) ) as PopupManager;
            }
            return _instance;
        }
    }

    public bool DoesPopupExist
    {
        // Counts list entries only; destroyed popups are purged in ShutdownCurrentPop.
        get { return mCurrentPop.Count > 0; }
    }


    public GenPop SpawnGenPop( string header, string body )
    {
        return SpawnGenPop( header, body, DEFAULT_POP_SIZE );
    }

    public GenPop SpawnGenPop( string header, string body, int width, string prefab = "Prefabs/UI/Popup/Popup.prefab", bool isSolo = true)
    {
        //This is true for most popups because we want a clean slate once we spawn a generic popup
        //however, certain popups may want to remain open while a generic one slides over them or take over, like PlayerInventory
        if (isSolo)
            ShutdownCurrentPop();

        // Spawned at the origin, then reparented with worldPositionStays false, so it keeps its
        // prefab-local layout under the canvas.
        GameObject pop = Instantiate( Loader.Instance.LoadAsset( prefab ), new Vector2( 0, 0 ), Quaternion.identity );
        GenPop gen = pop.GetComponent<GenPop>();
        gen.SetText( header, body );
        // The canvas is looked up by tag first, then by name; one of them must exist.
        GameObject canvas = GameObject.FindGameObjectWithTag( "Canvas" );
        if ( canvas == null )
        {
            canvas = GameObject.Find( "Canvas" );
        }
        pop.transform.SetParent( canvas.transform, false );
        // Width is set after parenting so it applies in canvas space.
        gen.SetWidth(width);

        // Acts as a stack: the most recently spawned popup is closed first.
        mCurrentPop.Add( gen );

        return gen;
    }

    public GenPop SpawnGenPopWithHeader( string header, string body, int width)
    {
        return SpawnGenPop(header, body, width, "Prefabs/UI/Popup/PopupWithHeader.prefab");
    }

    public GenPop SpawnSavePopup( string header, string body, int width)
    {
        return SpawnGenPop(header, body, width, "Prefabs/UI/Popup/PopupSaveLoad.prefab");
    }

    public GenPop SpawnSimpleGenPop(string header, string body, bool isSolo = true, bool clickOffToClose = false)
    {
        GenPop gen = SpawnGenPop(header, body, DEFAULT_POP_SIZE, "Prefabs/UI/Popup/SimplePopup.prefab", isSolo);
        if (clickOffToClose)
        {
            AddClickOffToClose(gen);
        }
        return gen;
    }

    /// <summary>
    /// Puts a clear layer behind the popup, reaching past the screen's edges, that closes the
    /// popup when clicked. It is a child of the popup, so it goes with it.
    /// </summary>
    private void AddClickOffToClose(GenPop gen)
    {
        GameObject catcher = new GameObject("ClickOffToClose");
        RectTransform rt = catcher.AddComponent<RectTransform>();
        rt.SetParent(gen.transform, false);
        rt.SetAsFirstSibling();
        rt.anchorMin = new Vector2(0.5f, 0.5f);
        rt.anchorMax = new Vector2(0.5f, 0.5f);
        rt.sizeDelta = new Vector2(10000f, 10000f);
        Image image = catcher.AddComponent<Image>();
        image.color = new Color(0f, 0f, 0f, 0f);
        image.raycastTarget = true;
        Button button = catcher.AddComponent<Button>();
        button.onClick.AddListener(() =>
        {
            mCurrentPop.Remove(gen);
            gen.Shutdown();
        });
    }
    

    public void ShutdownCurrentPop()
    {
        // Entries destroyed elsewhere are dropped first, so the popup shut down is a live one.
        mCurrentPop.RemoveAll( d => d == null );
        if ( mCurrentPop.Count > 0 )
        {
            mCurrentPop[ mCurrentPop.Count - 1 ].Shutdown();
            mCurrentPop.RemoveAt( mCurrentPop.Count - 1 );
        }
    }
}
