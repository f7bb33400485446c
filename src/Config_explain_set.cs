/*
 * Shows a fixed Japanese help text for the topic key passed in, such as note types, the otodama
 * currency or the play modes; an unrecognised key leaves the current text unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class Config_explain_set : MonoBehaviour {

	public Text explain_text;

	public void OnSelect (string type) {

		switch (type) {

		// Explains the three note colours: tap for single notes, hold to the end for hold notes,
		// and hold and slide for slide notes.
		case "note" :
			explain_text.text = "青色のシングルノーツはタップすることで演奏できます。" + "\n"
			+ "緑色のホールドノーツは最後まで押し続けることで演奏できます。" + "\n"
			+ "黄色のスライドノーツは、押し続けながら指をスライドすることで演奏できます。";
			break;

		// Explains what otodama bought in the store can be used for: unlocking stages and
		// refilling Life.
		case "otodama" :
			explain_text.text = "STOREにて購入することができ、そのオトダマを使って下記のことができます。" + "\n"
				+ "・新しいステージ（楽曲）を解放する。" + "\n"
				+ "・消費したLife（スタミナ）を最大まで回復する。";
			break;
		
		case "otogami_org" :
			explain_text.text = "連れて行くオトガミを最大5匹まで選び、編成を組むことができます。そして楽曲をプレイするとき、編成の中のオトガミを1匹連れていくことができます。連れていったオトガミは楽曲クリア後に経験値が手に入り、育てることが可能です。"
				;
			break;
		
		case "partner" :
			explain_text.text = "オトガミを1匹プレイヤーのパートナーにすることができ、パートナーにしたオトガミがプレイヤーのアイコンとなります。好きなオトガミをパートナーにして、ランキングで自慢しよう！"
				;
			break;
		
		case "play" :
			explain_text.text = "楽曲を練習するためのモードです。練習なのでLife(スタミナ）は消費しません。" + "\n"
				+ "クリアすることで経験値が手に入り、プレイヤーのランクと、連れて行ったオトガミのレベルが上昇します。";
			break;
		
		case "score" :
			explain_text.text = "TUNEモードで手に入れることができる、オトガミを生み出すためのアイテムです。オトガミのかけらを消費し、演奏することで楽譜からオトガミを生み出すことができます。消費するかけらは、そのオトガミの強さによって変わり、たくさんかけらを消費して生み出したオトガミは、同じオトガミでも強さが異なります。"
				;
			break;
		
		// Recommends setting the timing offset first, since devices can differ slightly.
		case "timing" :
			explain_text.text = "プレイヤーの感覚に合わせて、ノーツを演奏するタイミングを調節することができます。また、プレイする端末によっても多少のズレが発生する可能性があるので、最初に設定をすることをお勧めします。"
				;
			break;
		
		case "tune" :
			explain_text.text = "野生のオトガミを調律し、そのオトガミを生み出す楽譜を手にいれるモードです。難易度ごとに消費するLife（スタミナ）が異なり、楽曲の途中でリトライはできません。またオトガミのかけらもこのモードで手に入れることができます。"
				;
			break;
			
		}

	}

}
