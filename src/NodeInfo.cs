/*
 * Per-node component that keeps an otogami id and passes it to the DetailManager found under
 * DetailCanvas when ViewDetail is called.
 */
using UnityEngine;

public class NodeInfo : MonoBehaviour {

	private Sprite sprite_otogami;			//ノード画像
	private Sprite sprite_rearity;			//レアリティ表示
	private Sprite sprite_type;				//タイプ表示
	private DetailManager detailManager;		//DetailCanvasにアタッチされてるスクリプト
	private string id;

	void Start(){
		detailManager = transform.Find("/DetailCanvas/DetailView").gameObject.GetComponent<DetailManager>();
	}

	public void ViewDetail(){
		detailManager.View (id);
	}

	public void SetId(string _id){
		id = _id;
	}

}
