/*
 * Numbers that DetailManager records in SelectPost.last_post, so SelectPost.retry resends its request.
 */
public enum CLASS_SETUP {
	DETAIL_OTOGAMI = 9,		//プロフィール取得
	DETAIL_PROTECT = 10,	//守護設定
	DETAIL_RELEASE = 11,	//放流
	DETAIL_PARTNER = 30,	//パートナー設定
}
