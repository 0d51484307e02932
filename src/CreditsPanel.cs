/*
 * Shows a scrolling credits roll in a panel. Awake turns the fixed creditsList into NGUI label
 * children stacked downward under creditsContent. OnAboutToShow runs on each showing: it unfolds
 * the panel vertically and scrolls the content by moving its top anchor. Entries are laid out
 * once, in list order, with spaceTop and spaceBottom adding gaps around section titles. The back
 * button returns the menu to its main panel.
 */
using UnityEngine;

public class CreditsPanel : MonoBehaviour {
    protected const float SCALE_IN_DURATION = 0.5f;
    
    protected const int CREDIT_LBL_Y = -460;
    protected const int CREDIT_LBL_Y_SPACER = 100;
    /// <summary>
    /// 4180 in total; Awake stores it in creditsHeight as the scroll target.
    /// </summary>
    protected const int SCROLL_HEIGHT = 180 + 4000;     // end of header to end of black screen = 180
    protected const float SCROLL_TIME = 30f;

    protected const int SECTION_TOP_SPACER = 130;
    protected const int SECTION_BOT_SPACER = 40;

    public UIWidget dataContainer;
    public UIWidget creditsContent;
    public GameObject creditTitleLblPrefab;
    public GameObject creditLblPrefab;
    
    /// <summary>
    /// One row of the roll; the two-argument constructor leaves both gaps at 0, which is how plain
    /// names are listed.
    /// </summary>
    protected class CreditEntry {
        public enum EntryType {
            SPACE,
            TITLE,
            CREDIT,
            IMAGE
        }
        
        public EntryType entryType;
        public string data;
        public int spaceTop = 0;
        public int spaceBottom = 0;
        
        public CreditEntry (EntryType _type, string _data) {
            entryType = _type;
            data = _data;
        }

        public CreditEntry (EntryType _type, string _data, int _top, int _bottom) {
            entryType = _type;
            data = _data;
            spaceTop = _top;
            spaceBottom = _bottom;
        }
    }
    
    /// <summary>
    /// Order here is the top-to-bottom order on screen. Only TITLE uses the title prefab; every
    /// other type, IMAGE included, is drawn as a text label showing data.
    /// </summary>
    protected CreditEntry[] creditsList = new CreditEntry[]{
        new CreditEntry(CreditEntry.EntryType.TITLE, "EFFECTS STUDIO", 0, SECTION_BOT_SPACER),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "ALEX MORROW"),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "JAMIE QUILL"),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "RILEY STONE"),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "CASEY NORTH"),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "JORDAN VALE"),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "MORGAN PIKE"),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "SAM HOLLIS"),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "TERRY OAKES"),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "DREW LANTON"),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "LEE FARROW"),

        new CreditEntry(CreditEntry.EntryType.TITLE, "INTERACTIVE STUDIO", SECTION_TOP_SPACER, SECTION_BOT_SPACER),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "ROBIN ASHDALE"),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "PAT WINTERS"),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "CHRIS MERRIN"),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "DANA CORLEY"),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "SKYLER BROOK"),

        new CreditEntry(CreditEntry.EntryType.TITLE, "MUSIC BY", SECTION_TOP_SPACER, SECTION_BOT_SPACER),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "KELLY RAINES"),

        new CreditEntry(CreditEntry.EntryType.TITLE, "STARRING", SECTION_TOP_SPACER, SECTION_BOT_SPACER),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "AVERY LANE"),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "QUINN HARLOW"),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "REESE DONOVAN"),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "BLAKE TENNANT"),

        new CreditEntry(CreditEntry.EntryType.TITLE, "FOR THE DISTRIBUTOR", SECTION_TOP_SPACER, SECTION_BOT_SPACER),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "FRANKIE MOSS"),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "LOGAN PRICE"),
        new CreditEntry(CreditEntry.EntryType.CREDIT, "EMERSON GRAY"),

        new CreditEntry(CreditEntry.EntryType.CREDIT, "™ & © 2015 Example Pictures, LLC.  All Rights Reserved.", SECTION_TOP_SPACER, 0)
    };
    
    protected Gazeable[] btns;
    protected int creditsHeight;
    protected int initialOffset;
    
    public Gazeable[] Buttons {
        get {
            return btns;
        }
    }
    
    void Awake () {
        // Passing true includes inactive children, so buttons hidden at load time are still
        // listed.
        btns = gameObject.GetComponentsInChildren<Gazeable>(true);

        // Layout trace: the first title sits at y -460, then pos drops by 100 plus its 40 bottom
        // gap to -600 for the first name, and each further name sits 100 lower.
        Vector3 pos = new Vector3(0, CREDIT_LBL_Y, 0);
        creditsHeight = 0;
        foreach (CreditEntry entry in creditsList) {
            GameObject obj;
            if (entry.entryType == CreditEntry.EntryType.TITLE) {
                obj = NGUITools.AddChild (creditsContent.gameObject, creditTitleLblPrefab);
                UIWidget w = obj.transform.GetChild(0).gameObject.GetComponent<UIWidget>();
                // Title width grows by 39.2 per character and is capped at 720: MUSIC BY gives
                // 314, while a 19 character title gives 745 and is clamped to 720.
                w.width = Mathf.Min (720, Mathf.RoundToInt(entry.data.Length * 39.2f));
            }
            else {
                obj = NGUITools.AddChild (creditsContent.gameObject, creditLblPrefab);
            }

            pos.y -= entry.spaceTop;
            obj.transform.localPosition = pos;
            UILabel lbl = obj.GetComponent<UILabel>();
            lbl.text = entry.data;
                
            pos.y -= CREDIT_LBL_Y_SPACER + entry.spaceBottom;
            creditsHeight += CREDIT_LBL_Y_SPACER - entry.spaceBottom;
        }

        // Saved so each showing can rewind the scroll to where the layout started.
        initialOffset = creditsContent.topAnchor.absolute;

        creditsHeight = SCROLL_HEIGHT;
    }
    
    public void OnAboutToShow() {
        // Scales from zero height to full size over 0.5 s, so the panel unfolds vertically.
        TweenScale tween = TweenScale.Begin(dataContainer.gameObject, SCALE_IN_DURATION, Vector3.one);
        tween.from = new Vector3(1, 0, 1);
        tween.method = UITweener.Method.EaseInOut;

        // Rewinds before tweening; otherwise a second showing would start from where the last
        // scroll ended.
        creditsContent.topAnchor.absolute = initialOffset;
        // The scroll lasts SCROLL_TIME, 30 s, heads towards creditsHeight, and starts 1 s after
        // this call, after the 0.5 s unfold has finished.
        TweenOffset offset = TweenOffset.Begin (creditsContent.gameObject, SCROLL_TIME, creditsContent.topAnchor, creditsHeight);
        offset.delay = 1;
    }
    
    public void OnBackBtn() {
        VRMainMenu.Instance.SetActivePanel (VRMainMenu.Panel.Main);
    }
}
