/*
 * Reorders the recipe nodes by the dropdown choice: 0 by regdate, 1 by monster_number and 2 by
 * cost, using the key order returned by SortDictionary. The result keeps only ids still in
 * sort_otogami_id, because awake and sale remove ids there but not from these dictionaries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class sort_score : MonoBehaviour
{
    public Otogami_Score_DATA _Otogami_Score_DATA;

    public Make_Node_Score _Make_Node_Score;

    public Dropdown _Sort_Dropdown;

    public SlideInMenu _MenuView;

    public void OnSort()
    {
        // A dropdown value outside 0 to 2 leaves this list empty, so no nodes are built.
        List<string> list = new List<string>();
        switch (this._Sort_Dropdown.value)
        {
            case 0:
                list = SortDictionary.SortDictStr(this._Otogami_Score_DATA.regdate);
                break;
            case 1:
                list = SortDictionary.SortDictInt(this._Otogami_Score_DATA.monster_number);
                break;
            case 2:
                list = SortDictionary.SortDictInt(this._Otogami_Score_DATA.cost);
                break;
        }
        list = list.FindAll(id => this._Otogami_Score_DATA.sort_otogami_id.Contains(id));
        base.StartCoroutine(this.wait(list));
    }

    /// <summary>
    /// Rebuilds the nodes between SlideIn and SlideOut, with 0.2 seconds on each side.
    /// </summary>
    private IEnumerator wait(List<string> list)
    {
        this._MenuView.SlideIn();
        yield return new WaitForSeconds(0.2f);
        this._Make_Node_Score.make_node(list);
        yield return new WaitForSeconds(0.2f);
        this._MenuView.SlideOut();
    }
}
