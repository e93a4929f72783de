using System.Collections.Generic;
using UnityEngine;

public class LinkUi : MonoBehaviour
{

    public static LinkUi me { get; private set; }
    public List<string> help;

    [System.Serializable]
    public class control
    {
        public List<GameObject> list;
    }


    public List<control> masque;
    public List<GameObject> all;


    // Start is called before the first frame update
    private void Awake()
    {
        me = this;
    }
    void Start()
    {
        // Cleared so all is rebuilt from masque alone.
        all.Clear();
        for(int a = 0; a < masque.Count; a ++)
        {
            all.AddRange(masque[a].list);
        }//generate all object with mask

        // Shows the third group; throws if masque holds fewer than three.
        mask_this(2);
    }
    public void mask_all()
    {
        foreach (GameObject a in all)
        { // masque tout les elements
            a.SetActive(false);
        }
    }
    /// <summary>
    /// t must be a valid masque index; objects shared with the chosen group stay active because
    /// showing runs last.
    /// </summary>
    public void mask_this(int t)
    {
        foreach(GameObject a in all)
        { // masque tout les elements
            a.SetActive(false);
        }
        foreach(GameObject a in masque[t].list)//affiche les elements dans la bonne liste
        {
            a.SetActive(true);
        }
    }


    void Update()
    {
        
    }
}
