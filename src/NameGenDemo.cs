/*
 * Fills the Text on this object with ten names from the NameGenerator on nameGenObject, once at
 * Start.
 */
using Lexic;
using UnityEngine;
using UnityEngine.UI;

public class NameGenDemo : MonoBehaviour
{
    public GameObject nameGenObject;
    private Text txt;
    private NameGenerator namegen;

    void Start()
    {
        this.txt = this.GetComponent<Text>();
        this.namegen = this.nameGenObject.GetComponent<NameGenerator>();

        string create = "";
        for (int i=0; i<10; i++) {
            // Each name is prefixed with a newline, so the text starts with an empty line.
            create = create + "\n" + this.namegen.GetNextRandomName();
        }
        this.txt.text = create;

    }

    // Update is called once per frame
    void Update()
    {

    }
}
