/*
 * Draws and resolves a hold note from the start note it sits on. Each frame its LineRenderer links
 * that note to the end note. Once the notes reach the judgement line at z -7.5, it stops them and
 * marks an untouched hold as missed. When the end note arrives, it scores the hold and moves both
 * notes off to (10, 10, 10). atach_endobj must run before the first Update, and atach_startobj
 * resets the timers for reuse.
 */
using UnityEngine;
using UnityEngine.UI;


public class HoldLineRenderer : MonoBehaviour
{
    public LineRenderer lineRenderer;
    public GameObject EndPosition;
    private Note _Note_Start;
    private Note _Note_End;

    Vector3 startposition;
    float time;
    private MeshRenderer meshrender_s;
    private float front_time;
    public ScoringManager _ScoringManager;

    void Awake()
    {
        lineRenderer = GetComponent<LineRenderer>();

    }

    public void atach_startobj()
    {
        time=0;
        front_time=0;
    }

    public void atach_endobj(GameObject end)
    {
        EndPosition = end;
        _Note_End = EndPosition.GetComponent<Note>();
        meshrender_s = this.gameObject.GetComponent<MeshRenderer>();
    }

    void Update()
    {
        bool flag=true;

        try
        {
            startposition = this.transform.position - new Vector3(0, 0.01f, 0);
        }
        catch
        {
        }
        

        lineRenderer.SetPosition(0, startposition);
        lineRenderer.SetPosition(1, EndPosition.transform.position - new Vector3(0, 0.01f, 0));


        if (startposition.z < -7.5f)
        {
            _Note_Start = GetComponent<Note>();
            _Note_Start.note_speed = 0;
            front_time+=Time.deltaTime;

            // The start note is held on the line. If it is still untouched (touch_flag null) about
            // 0.2 s later, the hold becomes missed (false) and is drawn at half alpha.
            if(0.20000039f<front_time){
                if(_Note_Start.touch_flag==null){
                    _Note_Start.touch_flag=false;
                    meshrender_s.material.color = new Color(255f/255f,255f/255f,255f/255f,0.5f);
                }
            }
            if (EndPosition.transform.position.z < -7.5f)
            {
                _Note_End.note_speed = 0;
                // Only a hold still marked true scores judgement 0; null or false scores with
                // index 4.
                if(_Note_Start.touch_flag==flag)
                {
                    _ScoringManager.scoring(0,_Note_End.difficulty);
                }else{
                 _ScoringManager.scoring(4, _Note_End.difficulty);   
                }
                meshrender_s.material.color = new Color(255f/255f,255f/255f,255f/255f,1.0f);
                this.transform.position = new Vector3(10.0f, 10.0f, 10.0f);
                EndPosition.transform.position = new Vector3(10.0f, 10.0f, 10.0f);
                this.gameObject.SetActive(false);
                EndPosition.SetActive(false);
            }
        }
    }
}
