/*
 * A general popup with a header, body text and a scrolling list of buttons, driven by mouse or
 * controller. Callers set text and add buttons, then call Show; Show sizes the panel from the body
 * text's preferred height and the list's child count, so both must be in place first. Enabling
 * blurs the camera, raises the popup-show event and registers MoveAlt, Confirm and Cancel.
 * Disabling undoes the blur, destroys the list's children, plays the close sound and raises the
 * popup-close event.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;
using static PopupManager;

public class GenPop : InputHandlerBase
{
    public TextMeshProUGUI mHeader;
    public TextMeshProUGUI mText;

    /// <summary>
    /// Buttons added through AddButton, in insertion order; positions here match each button's
    /// Index and the CurChoice cursor.
    /// </summary>
    private List<PopupButtonObject> mChoices = new List<PopupButtonObject>();

    public RectTransform mPanelRect;
    private RectTransform mThisRT;

    /// <summary>
    /// Upper bound on panel height in Show; MinHeight is applied after it, so a larger MinHeight
    /// wins.
    /// </summary>
    public float MaxHeight = 650;

    protected bool DoBlurring = true; //always blur the background

    [SerializeField]
    protected TioScrollRect Tsr;
    [SerializeField]
    protected TioScrollRect Tsr2;
    [SerializeField]
    protected RectTransform TsrRectTransform;
    /// <summary>
    /// Controller cursor into mChoices; -1 means no choice is highlighted, and OnDisable resets it
    /// to -1.
    /// </summary>
    public int CurChoice;

    public float ListSpacingY = 5;
    public void SetTextSpacing(float spacing)
    {
        mText.lineSpacing = spacing;
    }

    public float MinHeight = 0; //Used to set the height of the panel

    /// <summary>
    /// Set by whichever of the No, Close or Cancel helpers ran last; the Cancel action, the close X
    /// and the button ordering in Show all use it.
    /// </summary>
    protected PopupButtonObject CancelButton = null;

    protected bool AllowEscapeToCancel = false;

    /// <summary>
    /// A popup shown with suppressAudio closes without its sound.
    /// </summary>
    protected bool SuppressAudio = false;

    [SerializeField]
    protected GameObject CloseXButton;

    [SerializeField]
    private bool IsSimplePop = false;

    //This is used in sizing the list of options below, if you have added any other
    //UI elements above the list, add that height here so the list doesn't overflow
    protected float ListOffset = 0;
    /// <summary>
    /// Routes through the cancel button's click so its callback runs, or shuts down directly when
    /// there is none.
    /// </summary>
    public void OnCloseBtn()
    {
        if (CancelButton != null)
        {
            CancelButton.OnPointerClick(null);
        }
        else
        {
            Shutdown();
        }
    }

    public virtual bool HandleInput(string action, HandledInputObject inputValue)
    {
        // The scroll rect gets first chance at every action; only if it does not consume the
        // action are Move, Confirm and Cancel handled here. The return value says whether anything
        // consumed it.
        bool val = Tsr.HandleInput(action, inputValue);

        if (!val)
        {
            switch (action)
            {
                case "Move":
                case "MoveAlt":
                    {
                        // Controller only: positive y moves the cursor up and negative y moves it
                        // down, clamped to the list ends. With 3 choices and CurChoice 2, moving
                        // down gives 3, which is clamped back to 2. A cursor of -1 is first
                        // treated as 0.
                        if (TioInputManager.UsingController)
                        {
                            if (inputValue.AsVector2.y > 0 && mChoices.Count > 0)
                            {
                                if (CurChoice == -1)
                                {
                                    CurChoice = 0;
                                }
                                mChoices[CurChoice].OnPointerExit(null);
                                CurChoice--;
                                CurChoice = Mathf.Max(0, CurChoice);
                                mChoices[CurChoice].OnPointerEnter(null);
                                // The virtual mouse is moved to the button's position offset by
                                // half its size, putting the pointer over the newly highlighted
                                // choice.
                                VirtualMouseInput vm = FindObjectOfType<VirtualMouseInput>();
                                if (vm != null)
                                {
                                    RectTransform rt = mChoices[CurChoice].transform as RectTransform;
                                    vm.ForceMouseToPosition(rt.position + new Vector3(rt.sizeDelta.x / 2, rt.sizeDelta.y / 2));
                                }

                                return true;
                            }
                            else if (inputValue.AsVector2.y < 0 && mChoices.Count > 0)
                            {
                                if (CurChoice == -1)
                                {
                                    CurChoice = 0;
                                }
                                mChoices[CurChoice].OnPointerExit(null);
                                CurChoice++;
                                CurChoice = Mathf.Min(mChoices.Count - 1, CurChoice);
                                mChoices[CurChoice].OnPointerEnter(null);
                                VirtualMouseInput vm = FindObjectOfType<VirtualMouseInput>();
                                if (vm != null)
                                {
                                    RectTransform rt = mChoices[CurChoice].transform as RectTransform;
                                    vm.ForceMouseToPosition(rt.position + new Vector3(rt.sizeDelta.x / 2, rt.sizeDelta.y / 2));
                                }

                                return true;
                            }
                        }
                    }
                    break;
                case "Confirm":
                    {
                        // Confirm clicks the highlighted choice only with a controller and a
                        // cursor other than -1.
                        if (TioInputManager.UsingController && inputValue.AsBool)
                        {
                            if (CurChoice != -1 && mChoices.Count > 0)
                            {
                                mChoices[CurChoice].OnPointerClick(null);
                                return true;
                            }
                        }
                    }
                    break;
                case "Cancel":
                    {
                        // Cancel is consumed only if a cancel button exists or escape was allowed
                        // in Show; otherwise it falls through and the method returns false.
                        if (inputValue.AsBool && (CancelButton != null || AllowEscapeToCancel))
                        {
                            if (CancelButton != null)
                            {
                                CancelButton.OnPointerClick(null);
                            }
                            else
                            {
                                Shutdown();
                            }

                            return true;
                        }
                    }
                    break;
            }
        }


        return val;
    }

    protected override void OnDisable()
    {
        // Skipped while the game is shutting down. Otherwise it destroys the buttons under the
        // main list, resets the cursor and cancel button, and undoes the blur applied in OnEnable.
        // It then plays the close sound unless suppressed and raises the popup-close event.
        if (!Boot.IsShuttingDown)
        {
            foreach (Transform tr in Tsr.content.transform)
            {
                Destroy(tr.gameObject);
            }
            mChoices.Clear();
            CancelButton = null;
            CurChoice = -1;

            if (DoBlurring && CameraAnimManager.Instance != null)
            {
                CameraAnimManager.Instance.Effects.UnDoBlur();
            }

            if (!SuppressAudio)
            {
                FModSounds.Instance.PlayOneShot(FModEvents.ClosePopup);
            }

            EventManager.Instance.TriggerPopupClose();

            base.OnDisable();
            TioInputManager.Instance.SetReticleVisible(true);
        }
    }

    public override void OnEnable()
    {
        // Mirrors OnDisable: applies the blur and raises the popup-show event. It then caches this
        // RectTransform, which SetToScreenPositionByTransform needs, and registers the three input
        // actions into Inputs.
        base.OnEnable();
        if (DoBlurring && CameraAnimManager.Instance != null)
        {
            CameraAnimManager.Instance.Effects.DoBlur();
        }

        EventManager.Instance.TriggerPopupShow();
        mThisRT = GetComponent<RectTransform>();
        Inputs.Add(TioInputManager.Instance.RegisterInput("MoveAlt", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));
        TioInputManager.Instance.SetReticleVisible(true);
        HasSoloFocus = true;
    }

    public void SetWidth(float width)
    {
        mPanelRect.sizeDelta = new Vector2(width, mPanelRect.sizeDelta.y);
    }
    public void SetToScreenPositionByTransform(Transform tr, Vector3 offset)
    {
        // Anchors and pivot move to the top-left, so the offset is measured from the popup's
        // top-left corner. mThisRT is assigned in OnEnable, so this must be called only after the
        // popup is enabled.
        mThisRT.anchorMin = new Vector2(0, 1);
        mThisRT.anchorMax = new Vector2(0, 1);
        mThisRT.pivot = new Vector2(0, 1);
        transform.position = Utility.GetScreenPositionForUI(tr.position, mThisRT, CameraAnimManager.GetCamera()) + offset;
    }

    public void AddOkButton()
    {
        AddOkButton(null);
    }

    public void AddOkButton(PopupButtonCallback callback)
    {
        AddButton(I2.Loc.ScriptLocalization.tio_Ok, callback);
    }

    public void AddYesButton(PopupButtonCallback callback)
    {
        AddButton(I2.Loc.ScriptLocalization.tio_yes, callback);
    }

    public void AddNoButton(PopupButtonCallback callback)
    {
        CancelButton = AddButton(I2.Loc.ScriptLocalization.tio_no, callback);
    }

    public void AddCloseButton()
    {
        CancelButton = AddButton(I2.Loc.ScriptLocalization.tio_Close, null);
    }
    public void AddCancelButton()
    {
        AddCancelButton(null);
    }
    public void AddCancelButton(PopupButtonCallback callback)
    {
        AddCancelButton(callback, null);
    }
    public void AddCancelButton(PopupButtonCallback callback, PopupButtonCallback hoverCallback)
    {
        CancelButton = AddButton(I2.Loc.ScriptLocalization.tio_Cancel, callback, hoverCallback);
    }

    public PopupButtonObject AddButton(string text, PopupButtonCallback callback)
    {
        return AddButton(text, callback, null);
    }

    public virtual PopupButtonObject AddButton(string text, PopupButtonCallback callback, PopupButtonCallback hoverCallback, bool use2ndList = false)
    {
        // The button prefab is instantiated fresh for every call and parented to the main list, or
        // to Tsr2 when use2ndList is set.
        GameObject buttonObj = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Popup/PopupButton.prefab"), Vector3.zero, Quaternion.identity);
        PopupButtonObject pbo = buttonObj.GetComponent<PopupButtonObject>();
        pbo.Popup = this;
        
        // A null callback becomes GenericShutdownCallback, so a plain button closes the current
        // popup through PopupManager.
        if (callback == null)
        {
            callback = GenericShutdownCallback;
        }
        pbo.SetHoverCallback(hoverCallback);
        pbo.SetCallback(callback);

        if (use2ndList)
        {
            pbo.transform.SetParent(Tsr2.content.transform, false);
        }
        else
        {
            pbo.transform.SetParent(Tsr.content.transform, false);
        }

        // Index is the button's position in mChoices, which spans both lists when some buttons go
        // to Tsr2.
        pbo.Index = mChoices.Count;
        pbo.SetText(text);
        mChoices.Add(pbo);

        return pbo;
    }
    public void AddCustomButton(GameObject button)
    {
        // Custom buttons are parented to the main list but not added to mChoices, so controller
        // navigation skips them, while Show still counts them as list children when sizing.
        button.transform.SetParent(Tsr.content.transform, false);
    }

    protected virtual void GenericShutdownCallback()
    {
        PopupManager.Instance.ShutdownCurrentPop();
    }

    public void SetListCellHeight(float height)
    {
        GridLayoutGroup gl = Tsr.content.GetComponent<GridLayoutGroup>();
        gl.cellSize = new Vector2(gl.cellSize.x, height);

    }
    public virtual void Show()
    {
        // Resolves to the virtual Show(bool) with escape disabled; the two-argument overload sets
        // SuppressAudio first and then calls that same method.
        Show(false);
    }

    public void Show(bool allowEscapeToExit = false, bool suppressAudio = false)
    {
        SuppressAudio = suppressAudio;
        Show(allowEscapeToExit);
    }

    public virtual void Show(bool allowEscapeToExit)
    {
        AllowEscapeToCancel = allowEscapeToExit;

        if (CloseXButton != null)
        {
            // The close X appears only if escape is allowed or a cancel button exists.
            CloseXButton.SetActive(AllowEscapeToCancel || CancelButton != null);
        }

        // Simple popups put the cancel button first and size the panel as text height plus 140,
        // then clamp it. With the default MaxHeight, text of 300 gives 440 and text of 600 gives
        // 650.
        if (IsSimplePop)
        {
            if (CancelButton != null)
            {
                CancelButton.transform.SetAsFirstSibling(); //move cancel button to first
            }
            mText.gameObject.SetActive(false);
            mText.gameObject.SetActive(true);
            mPanelRect.sizeDelta = new Vector2(mPanelRect.sizeDelta.x, Mathf.Max(MinHeight, Mathf.Min(MaxHeight, mText.preferredHeight + 140)));

        }
        else
        {
            if (CancelButton != null)
            {
                CancelButton.transform.SetAsLastSibling(); //move cancel button to last
            }
            // The mesh and canvas updates make preferredHeight and the layout sizes current before
            // they are measured.
            mText.ForceMeshUpdate();

            float prefHeight = mText.preferredHeight + 120 + ListOffset;

            Canvas.ForceUpdateCanvases();

            GridLayoutGroup gl = Tsr.content.GetComponent<GridLayoutGroup>();
            gl.spacing = new Vector2(0, ListSpacingY);
            // List height is the cell height times the child count, plus spacing between cells: 3
            // buttons of 40 with spacing 5 give 130.
            float listHeight = gl.cellSize.y * Tsr.content.transform.childCount + gl.spacing.y * (Tsr.content.transform.childCount - 1);

            // The scroll rect's top edge is pushed down by the text height plus 60 and ListOffset,
            // so the list starts below the body text.
            TsrRectTransform.offsetMax = new Vector2(TsrRectTransform.offsetMax.x, -(mText.preferredHeight + 60 + ListOffset));

            float Tsr2Offset = 0;
            // A non-empty second list adds a fixed 38 to the panel height.
            if (Tsr2 != null && Tsr2.content.childCount > 0)
            {
                Tsr2Offset += 38;
            }



            // With text 100, ListOffset 0 and a 130 list, the height is 100 + 120 + 130 = 350, or
            // 388 with a second list, then clamped between MinHeight and MaxHeight. Buttons are
            // then widened to the panel width minus 43.
            mPanelRect.sizeDelta = new Vector2(mPanelRect.sizeDelta.x,
                Mathf.Max(MinHeight, Mathf.Min(MaxHeight,
                Mathf.Round(prefHeight + listHeight) + Tsr2Offset)));

            gl.cellSize = new Vector2(mPanelRect.sizeDelta.x - 43, gl.cellSize.y);

        }

    }

    public void SetText(string header, string body)
    {
        mHeader.text = header;
        mText.text = body;
        // With an empty header, the body moves up to the header's position and its bottom offset
        // is set to 10.
        if (header == "")
        {
            mText.transform.position = mHeader.transform.position;
            RectTransform tf = mText.GetComponent<RectTransform>();
            tf.offsetMin = new Vector2(tf.offsetMin.x, 10);
        }
    }

    public void SetWidth(int width)
    {
        mPanelRect.sizeDelta = new Vector2(width, mPanelRect.sizeDelta.y);
    }

    public void SetTextAlignment(TextAlignmentOptions alignment)
    {
        mText.alignment = alignment;
    }
    public void Shutdown()
    {
        // Shuts down every button, clears the list and destroys the popup object, which also
        // triggers OnDisable's cleanup.
        foreach (PopupButtonObject popupButtonObject in mChoices)
        {
            popupButtonObject.Shutdown();

        }

        mChoices.Clear();
        Destroy(this.gameObject);
    }
}
