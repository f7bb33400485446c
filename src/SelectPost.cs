/*
 * Re-sends the most recent server request after a failure. Each request builder stores its own
 * code in last_post before posting, for example 26 for serial_code_Post and 29 for
 * profile_link_Post, and retry calls the same builder again. The builder then rebuilds its form
 * from its current fields, so the request reflects their values at retry time rather than a saved
 * copy.
 */
using UnityEngine;

public class SelectPost : MonoBehaviour {

	public World_PostReqest _World_PostReqest;
	public Buy_stage_stamina_PostReqest Buy_stage_stamina_PostReqest;
	public Ranking_PostReqest _Ranking_PostReqest;
	public Download_PostReqest _Download_PostReqest;
	public Present_PostReqest _Present_PostReqest;
	public TitleController _TitleController;
	public MyOtogamiController _MyOtogamiController;
	public DetailManager _DetailManager;
	public UpgradeController _UpgradeController;
	public UpgradeListController _UpgradeListController;
	public StoreController _StoreController;
	public Result_PostReqest _Result_PostReqest;
	public Otogami_Score_Post _Otogami_Score_Post;
	public Otogami_Awake_Post _Otogami_Awake_Post;
	public Otogami_score_sale_Post _Otogami_score_sale_Post;
	public OrganizationController _OrganizationController;
	public get_Otogami_Post _get_Otogami_Post;
	public AlbumController _AlbumController;
	public Otogami_sore_lock_Post _Otogami_sore_lock_Post;
	public serial_code_Post _serial_code_Post;
	public Achievement_load_json _Achievement_load_json;
	public OrgListController _OrgListController;
	public SelectOtogami _SelectOtogami;
	public Update_orgOtogami _Update_orgOtogami;
	public profile_link_Post _profile_link_Post;

	/// <summary>
	/// Written by the builders; a code with no matching case makes retry do nothing.
	/// </summary>
	public int last_post;

	/// <summary>
	/// Codes 2 and 3 route to the same component's purchase and stamina builders.
	/// </summary>
	public void retry() {
		
		switch (last_post) {

		case 1 :
	       _World_PostReqest.post_make();
		   break;

		case 2 :
	       Buy_stage_stamina_PostReqest.Buy_post_make();
		   break;

		case 3 :
	       Buy_stage_stamina_PostReqest.stamina_post_make();
		   break;

		case 4 :
	       _Ranking_PostReqest.post_make();
		   break;

		case 5 :
			_Present_PostReqest.post_make ();
			break;

		case 6 :
			_TitleController.prePostLogin ();
			break;

		case 7 :
			_TitleController.prePostChangeName ();
			break;

		case 8 :
			_MyOtogamiController.prePostMyOtogami ();
			break;

		// Codes taken from CLASS_SETUP must not equal any literal case, since duplicate case
		// labels do not compile.
		case (int)CLASS_SETUP.DETAIL_OTOGAMI :
			_DetailManager.prePostOtogamiDetail ();
			break;
		case (int)CLASS_SETUP.DETAIL_PROTECT :
			_DetailManager.prePostProtect ();
			break;
		case (int)CLASS_SETUP.DETAIL_RELEASE :
			_DetailManager.prePostRelease ();
			break;
		case 12 :
			_UpgradeController.prePostUpgrade ();
			break;

		case 13 :
			_UpgradeListController.prePostEstimation ();
			break;

		case 14 :
			_StoreController.prePostPurchase ();
			break;

		case 15 :
			_Result_PostReqest.post_make ();
			break;

		case 16 :
			_Otogami_Score_Post.post_make ();
			break;

		case 17 :
			_Otogami_Awake_Post.post_make ();
			break;

		case 18 :
			_OrganizationController.prePost ();
			break;

		case 19 :
			_Otogami_score_sale_Post.post_make ();
			break;
		
		case 20 :
			_get_Otogami_Post.post_make ();
			break;

		case 21 :
			_AlbumController.prePost ();
			break;
		
		case 22 :
			_Otogami_sore_lock_Post.post_make ();
			break;
		
		case 23 :
			_OrgListController.prePost_GetDetail ();
			break;
		
		// Codes 24, 25 and 31 all go to _SelectOtogami, each to a different request.
		case 24 :
			_SelectOtogami.prepostGetOtogami ();
			break;
		
		case 25 :
			_SelectOtogami.prepostGetDetail ();
			break;
		
		case 26 :
			// This builder returns early on an empty input field, so a retry after the field is
			// cleared sends nothing.
			_serial_code_Post.post_make ();
			break;

		case 27 :
			_Achievement_load_json.post_make ();
			break;
			
		case 28 :
			_Update_orgOtogami.post_make ();
			break;

		case 29 :
			_profile_link_Post.post_make ();
			break;

		case (int)CLASS_SETUP.DETAIL_PARTNER :
			_DetailManager.post_make ();
			break;

		case 31 :
			_SelectOtogami.prepostpartoner ();
			break;}


	}
}
