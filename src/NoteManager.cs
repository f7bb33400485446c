/*
 * Reads a chart in which each CSV row is one frame of up to two notes, and spawns those notes from
 * pooled objects ahead of their hit time. Start gathers the children of each pool parent into
 * arrays. ReadCSV fills the frame list and has the scoring manager compute the score per note;
 * readCSV_flag must then be set before Update starts spawning. Each Update compares music time
 * against the next frame's timing minus adjTime plus the user timing offset. When it is reached,
 * GenerateNote configures pooled objects chosen round-robin by a counter modulo the pool size.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class NoteManager : MonoBehaviour {
    /// <summary>
    /// ReadCSV appends parsed frames to this object's list, and Update walks that list in order
    /// using list_index.
    /// </summary>
    private Music_score_index _Music_score_index = new Music_score_index();
    public Game_Config _Config;
	//--csv読み込み用--//
	int counter=0;
	/// <summary>
	/// line and _Frame_score are fields reused on every row in ReadCSV; each row gets a fresh
	/// Frame_score, so earlier frames in the list are not overwritten.
	/// </summary>
	string line;
	Frame_score _Frame_score;
	//--End----------//

	//--ライン表示用--//
	HoldLineRenderer _LineRenderer;
	public ParticleSystem[] holde_effect;
	//--End---------//

	//-- Note　オブジェクト配列-//
	GameObject[] Singles;
	public GameObject Single;
	GameObject[] Hold_Starts;
	public GameObject Hold_Start;
	GameObject[] Hold_ends;
	public GameObject Hold_end;
	GameObject[] Slides;
	public GameObject Slide;
	GameObject[] Singles_double;
	public GameObject Single_double;
	GameObject[] Hold_Starts_duble ;
	public GameObject Hold_Start_duble;
	//--End---------//

	//--フレーム毎配置ノーツ格納リスト--//
	private List<Frame_score> Music_Frame_list = new List<Frame_score>();

	//--曲中のノート生成個数--///
	int Sinle_index=0;//シングル配列index
	/// <summary>
	/// These counters only grow, and each pool slot is taken as counter modulo pool length, so once
	/// a pool wraps the oldest object is reused. Hold_index is shared by Hold_Starts,
	/// Hold_Starts_duble and Hold_ends, so one hold end is paired with each hold start.
	/// </summary>
	int Hold_index=0;//ロングノート配列index
	int Slide_index=0;//スライド配列index
	int Sinle_double_index=0;//シングル配列index
	int Hold_double_index=0;//ロングノート配列index
	int list_index = 0;

	/// <summary>
	/// Travel time from spawn to the judge line, set in Start to distance / note_speed; for
	/// example, with note_speed 5 it is 10.5 / 5 = 2.1 s.
	/// </summary>
	public float adjTime;//生成ずれ時間
	public bool readCSV_flag = false;

	float distance = 21.0f / 2 ;//判定ラインまでの距離
	/// <summary>
	/// Multiplied by the PlayerPrefs "timing" count (default 8) to give the user offset; 8 frames
	/// gives 8/60 ≈ 0.133 s, added to both the spawn trigger and each note's timing.
	/// </summary>
	float frametime = 1f/60f;

	void GenerateNote(Frame_score _Frame_score){
		// single_l_r becomes true when either slot of the frame is "none". Frames with one note
		// use the first set of pools, and frames with both slots filled use the _double pools for
		// Single and HoldStart.
		bool single_l_r = false;
		for (int i = 0; i < _Frame_score.note_type.Count; i++) {
			if (_Frame_score.note_type [i] == "none") {
				single_l_r = true;
			}
		}
		//Listから情報取得
		for (int j = 0; j < _Frame_score.note_type.Count; j++) {
				switch (_Frame_score.note_type [j]) {
					case "Single":
						if (single_l_r) {//左
							Singles [Sinle_index % Singles.Length].SetActive (true);
							Singles [Sinle_index % Singles.Length].name = "Single";
							// Spawn point: x is the chart position minus 2, the height is fixed at
							// 0.52 and z is fixed at 3; hold ends use the same z plus their hold
							// length.
							Singles [Sinle_index % Singles.Length].transform.position = new Vector3 ((_Frame_score.note_position [j]) - 2f, 0.52f, 3f);
							Note note_s = Singles [Sinle_index % Singles.Length].GetComponent<Note> ();
							note_s.timing = _Frame_score.timing+frametime*PlayerPrefs.GetInt("timing",8);
							note_s.note_speed = _Config.note_speed;
							note_s.difficulty=_Frame_score.difficulty;
							Sinle_index++;
						} else {//右
							Singles_double [Sinle_double_index % Singles_double.Length].SetActive (true);
							Singles_double [Sinle_double_index % Singles_double.Length].name = "Single";
							Singles_double [Sinle_double_index % Singles_double.Length].transform.position = new Vector3 ((_Frame_score.note_position [j]) - 2f, 0.52f, 3f);
							Note note_s_duble = Singles_double [Sinle_double_index % Singles_double.Length].GetComponent<Note> ();
							note_s_duble.timing = _Frame_score.timing + frametime * PlayerPrefs.GetInt ("timing", 8);
							note_s_duble.note_speed = _Config.note_speed;
							note_s_duble.difficulty=_Frame_score.difficulty;
							Sinle_double_index++;
						}
						break;
					case "HoldStart":
						Note _note_holdstart;
						if (single_l_r) {//左
							Hold_Starts [Hold_index % Hold_Starts.Length].name = "HoldStart";
							Hold_Starts [Hold_index % Hold_Starts.Length].transform.position = new Vector3 ((_Frame_score.note_position [j]) - 2f, 0.52f, 3f);
							_note_holdstart = Hold_Starts [Hold_index % Hold_Starts.Length].GetComponent<Note> ();
						} else {//右
							Hold_Starts_duble [Hold_index % Hold_Starts_duble.Length].name = "HoldStart";
							Hold_Starts_duble [Hold_index % Hold_Starts_duble.Length].transform.position = new Vector3 ((_Frame_score.note_position [j]) - 2f, 0.52f, 3f);
							_note_holdstart = Hold_Starts_duble [Hold_index % Hold_Starts_duble.Length].GetComponent<Note> ();
						}
						// touch_flag is cleared so that state left on a reused pool object does
						// not carry into the new hold.
						_note_holdstart.touch_flag = null;
						_note_holdstart.timing = _Frame_score.timing + frametime * PlayerPrefs.GetInt ("timing", 8);
						_note_holdstart.note_speed = _Config.note_speed;
						_note_holdstart.difficulty = _Frame_score.difficulty;

						Hold_ends [Hold_index % Hold_ends.Length].name = "HoldEnd";
						// The end is placed further along z by holdtime × note_speed, the distance
						// covered during the hold; for example, holdtime 0.5 at speed 5 gives z =
						// 3 + 2.5 = 5.5.
						Hold_ends [Hold_index % Hold_ends.Length].transform.position = new Vector3 ((_Frame_score.note_position [j]) - 2.01f, 0.52f, 3f + _Frame_score.holdtime[j] * _Config.note_speed);
						Note _note_holdend = Hold_ends [Hold_index % Hold_ends.Length].GetComponent<Note> ();
						// The end's hit time is the start time plus the hold length, with the same
						// user offset.
						_note_holdend.timing = _Frame_score.timing + _Frame_score.holdtime[j] + frametime * PlayerPrefs.GetInt ("timing", 8);
						_note_holdend.note_speed = _Config.note_speed;
						_note_holdend.difficulty = _Frame_score.difficulty;

						if (single_l_r) {//左
							// The line renderer on the start object is linked to the matching end
							// before either is activated, so both become visible together already
							// connected.
							_LineRenderer = Hold_Starts [Hold_index % Hold_Starts.Length].GetComponent<HoldLineRenderer> ();
							_LineRenderer.atach_startobj ();
							_LineRenderer.atach_endobj (Hold_ends [Hold_index % Hold_ends.Length]);
							Hold_Starts [Hold_index % Hold_Starts.Length].SetActive (true);
						} else {//右
							_LineRenderer = Hold_Starts_duble [Hold_index % Hold_Starts_duble.Length].GetComponent<HoldLineRenderer> ();
							_LineRenderer.atach_startobj ();
							_LineRenderer.atach_endobj (Hold_ends [Hold_index % Hold_ends.Length]);
							Hold_Starts_duble [Hold_index % Hold_Starts_duble.Length].SetActive (true);
						}
						Hold_ends [Hold_index % Hold_ends.Length].SetActive (true);
						Hold_index++;
						break;
					// Slides always use the single Slides pool, whichever value single_l_r has.
					case "Slide":
						Slides [Slide_index % Slides.Length].SetActive (true);
						Slides [Slide_index % Slides.Length].name = "Slide";
						Slides [Slide_index % Slides.Length].transform.position = new Vector3 ((_Frame_score.note_position [j]) - 2f, 0.52f, 3f);
						Note note_slide = Slides [Slide_index % Slides.Length].GetComponent<Note> ();
						note_slide.timing = _Frame_score.timing + frametime * PlayerPrefs.GetInt ("timing", 8);
						note_slide.note_speed = _Config.note_speed;
						note_slide.difficulty = _Frame_score.difficulty;
						Slide_index++;
						break;
				}
		}
	}

	/// <summary>
	/// Each row must hold at least 8 comma-separated fields: timing, two note types, two positions,
	/// two hold times and difficulty. Fewer fields throw IndexOutOfRangeException, and non-numeric
	/// fields make float.Parse throw. Every line is parsed, including any header line.
	/// </summary>
	public void ReadCSV(TextReader reader){
        while ((line = reader.ReadLine()) != null)
        {
            string[] values = line.Split(','); // , で分割して配列に代入する

            _Frame_score = new Frame_score();
            _Frame_score.timing = float.Parse(values[0]);

            _Frame_score.note_type.Add(values[1]);
            _Frame_score.note_type.Add(values[2]);
            _Frame_score.note_position.Add(float.Parse(values[3]));
            _Frame_score.note_position.Add(float.Parse(values[4]));
            _Frame_score.holdtime.Add(float.Parse(values[5]));
            _Frame_score.holdtime.Add(float.Parse(values[6]));
            _Frame_score.difficulty = float.Parse(values[7]);

            _Music_score_index.Music_Frame_list.Add(_Frame_score);
        }
		// Runs once after the whole chart is read, so the score per note is known before play
		// starts.
		_Config._ScoringManager.cal_Note_pra_socre (_Music_score_index.Music_Frame_list);
	}

	/// <summary>
	/// adjTime is computed only here, so a later change to note_speed does not move the spawn time.
	/// </summary>
	void Start () {
		//判定ラインまでのずれ時間
		adjTime = distance / _Config.note_speed;

		//Singleノート格納
		int count = 0;
		// Each pool is sized by its parent's child count. An empty parent gives a zero-length
		// array, and the modulo in GenerateNote then throws DivideByZeroException.
		Singles = new GameObject[Single.transform.childCount];
		foreach (Transform child in Single.transform) {
			Singles [count] = child.gameObject;
			count++;
		}
		//HoldStartノート格納
		count = 0;
		Hold_Starts = new GameObject[Hold_Start.transform.childCount];
		foreach (Transform child in Hold_Start.transform) {
			Hold_Starts [count] = child.gameObject;
			count++;
		}
		//HoldEndノート格納
		count = 0;
		Hold_ends = new GameObject[Hold_end.transform.childCount];
		foreach (Transform child in Hold_end.transform) {
			Hold_ends [count] = child.gameObject;
			count++;
		}
		//Slideノート格納
		count = 0;
		Slides = new GameObject[Slide.transform.childCount];
		foreach (Transform child in Slide.transform) {
			Slides [count] = child.gameObject;
			count++;
		}
		//Singleノート格納
		count = 0;
		Singles_double = new GameObject[Single_double.transform.childCount];
		foreach (Transform child in Single_double.transform) {
			Singles_double [count] = child.gameObject;
			count++;
		}
		//HoldStart_doubleノート格納
		count = 0;
		Hold_Starts_duble = new GameObject[Hold_Start_duble.transform.childCount];
		foreach (Transform child in Hold_Start_duble.transform) {
			Hold_Starts_duble [count] = child.gameObject;
			count++;
		}
	}

	void Update () {
		
		// At most one frame spawns per Update, and the list must be non-empty once the flag is
		// set. For example, a frame at 10 s with adjTime 2.1 and the default offset of 0.133
		// spawns once music time passes 8.033.
		if (readCSV_flag && (_Config._TimeManager.Music_Time > _Music_score_index.Music_Frame_list [list_index].timing - adjTime+frametime*PlayerPrefs.GetInt("timing",8))) {
			GenerateNote (_Music_score_index.Music_Frame_list [list_index]);
			// After the last frame is spawned the flag is cleared, which stops spawning without
			// moving list_index past the end.
			if (_Music_score_index.Music_Frame_list.Count - 1 > list_index) {
				list_index++;
			} else {
				readCSV_flag = false;
			}
		}
	}
}
