/*
 * Adds snapping to a ScrollRect whose first child is moved one item width at a time.
 * AnchoredPosition maps the child's position onto the axis set by InfiniteScroll, with vertical
 * negated. The drag handlers record the flick strength and direction, which Update uses to ease
 * the position to an item boundary once dragging ends and the speed falls below 200. crrent_world
 * tracks the shown item, and map_jump and icon_jump animate fixed moves. Long-press buttons are
 * linked in Start and receive the end of a press.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

public class FixedScrollRect : ScrollRect {

    private float acceleration;
    //const
    private const float POWER = 15f;
    private InfiniteScroll _infinityScroll;
    private RectTransform _rectTransform;
    public bool isDrag {
        get;
        private set;
    }
    /// <summary>
    /// Accumulates time between snaps. Flick strength is measured as the change in this counter
    /// during a drag.
    /// </summary>
    private float time=0;
    private Vector2 start_Pos;
    private float start_time;

    private InfiniteScroll infinityScroll {
        get {
            if (_infinityScroll == null) {
                _infinityScroll = GetComponentInChildren<InfiniteScroll>();
            }
            return _infinityScroll;
        }
    }

    private float Velocity {
        get {
            return infinityScroll.direction == InfiniteScroll.DIRECTION.Vertical ? -velocity.y : velocity.x;
        }
    }

    public float AnchoredPosition {
        get {
            if (_rectTransform == null) {
                _rectTransform = transform.GetChild(0).GetComponent<RectTransform>();
            }
            return infinityScroll.direction == InfiniteScroll.DIRECTION.Vertical ? -_rectTransform.anchoredPosition.y : _rectTransform.anchoredPosition.x;
        }
        set {
            if (_rectTransform == null) {
                _rectTransform = transform.GetChild(0).GetComponent<RectTransform>();
            }
            if (infinityScroll.direction == InfiniteScroll.DIRECTION.Vertical) {
                _rectTransform.anchoredPosition = new Vector2(0, -value);
            } else {
                _rectTransform.anchoredPosition = new Vector2(value, 0);
            }
        }
    }
    Vector2 acceleration_flick;
    public int crrent_world;

    // 止まる位置の調整
    void Update() {
        // 移動中のみ止まる位置の調整
     
        time+=Time.deltaTime;
        if(Mathf.RoundToInt (AnchoredPosition) > 0){
			// For positive positions the index counts back from the item count; for example, with
			// 5 items and a position of 2208, the index is 5 − 1 = 4. A result equal to the count
			// wraps to 0.
			crrent_world= Mathf.Abs(_infinityScroll.m_itemList.Count- Mathf.RoundToInt (AnchoredPosition / 2208f) % _infinityScroll.m_itemList.Count);
			if (_infinityScroll.m_itemList.Count == crrent_world) {
				crrent_world = 0;
			}
		}else{
            try {
                // Negative positions give the absolute remainder; for example, −4416 with 5 items
                // gives |−2 % 5| = 2. The empty catch absorbs failures such as an item count of
                // zero.
                crrent_world=Mathf.Abs (Mathf.RoundToInt (AnchoredPosition / 2208f) % _infinityScroll.m_itemList.Count);
            }catch{
            }
        }
        // Snapping waits until the drag ends and the speed drops to 200 or below.
        if (isDrag || Mathf.Abs(Velocity) > 200){
            return;
        }
        time=0;
        // 位置補正
        if (AnchoredPosition < 0) {
            // C# % keeps the dividend's sign, so pr is zero or negative here. Each frame closes
            // deltaTime × 15 of the remaining gap, an easing rather than a jump.
            float pr=AnchoredPosition % infinityScroll.ItemScale;

            // A positive flick x means the finger moved toward negative x. For example, with
            // ItemScale 100 at −130, pr is −30: a weak flick eases back to −100, while a flick of
            // at least 5000 or a remainder over half an item eases on to −200.
            if(acceleration_flick.x > 0){
               if(acceleration_flick.x >= 5000 || Mathf.Abs(pr)> infinityScroll.ItemScale /2){
                    float dpr= (infinityScroll.ItemScale * (AnchoredPosition > 0 ? 1 : -1));
                    AnchoredPosition += (dpr - pr) * Time.deltaTime * POWER;
                }else{
                    AnchoredPosition -=pr*Time.deltaTime*POWER;
                }
            }

            if(acceleration_flick.x< 0){
                if(acceleration_flick.x <=-5000 || Mathf.Abs(pr) < infinityScroll.ItemScale /2){
                    AnchoredPosition -=pr*Time.deltaTime*POWER;
                }else{
                    float dpr= (infinityScroll.ItemScale * (AnchoredPosition > 0 ? 1 : -1));
                    AnchoredPosition += (dpr - pr) * Time.deltaTime * POWER;
                }
            }

        }else{
            // Mirror of the negative case, where pr is zero or positive, with the flick directions
            // swapped.
            float pr=AnchoredPosition % infinityScroll.ItemScale;
            if(acceleration_flick.x < 0){
                if(acceleration_flick.x <=-5000 || Mathf.Abs(pr) > infinityScroll.ItemScale /2){
                    float dpr= (infinityScroll.ItemScale * (AnchoredPosition > 0 ? 1 : -1));
                    AnchoredPosition += (dpr - pr) * Time.deltaTime * POWER;
                }else{
                    AnchoredPosition -=pr*Time.deltaTime*POWER;
                }
            }

            if(acceleration_flick.x > 0){
                if(acceleration_flick.x >=5000 || Mathf.Abs(pr)< infinityScroll.ItemScale /2){
                    AnchoredPosition -=pr*Time.deltaTime*POWER;
                }else{
                    
                    float dpr= (infinityScroll.ItemScale * (AnchoredPosition > 0 ? 1 : -1));
                    AnchoredPosition += (dpr - pr) * Time.deltaTime * POWER;
                }
            }



        }
    }

    public override void OnBeginDrag(PointerEventData eventData) {
        base.OnBeginDrag(eventData);
        start_Pos=eventData.pressPosition;
        start_time=time;
        isDrag = true;
    }

    public override void OnEndDrag(PointerEventData eventData) {
        base.OnEndDrag(eventData);
        // Flick strength is the drag displacement divided by the squared elapsed counter time;
        // on a vertical list x takes the negated y, the axis AnchoredPosition follows.
        // Drags shorter than 50 px become a unit vector, so only the half-item rule decides in
        // that direction, and a zero x counts as −1.
        acceleration_flick=((start_Pos-eventData.position)/Mathf.Pow((time-start_time),2));
        if (infinityScroll.direction == InfiniteScroll.DIRECTION.Vertical) {
            acceleration_flick.x = -acceleration_flick.y;
        }
        if(Vector2.Distance(start_Pos,eventData.position)<50){
            if(acceleration_flick.x >0){
                acceleration_flick=new Vector2(1,0);
            }else{
                 acceleration_flick=new Vector2(-1,0);
            }
        }
        isDrag = false;
        // Passes the release to the long-press button recorded by CheckPressedStill, then clears
        // it.
        if (pressedButton) {
            pressedButton.EndPress(eventData.position);
        }
        pressedButton = null;
    }

    /// <summary>
    /// Moves linearly by move items over 0.5 s and sets the flick direction so the snap continues
    /// the same way. The loop ends before the full target is reached, so snapping in Update settles
    /// the rest.
    /// </summary>
    IEnumerator StartAnimation(int move){
        if(move>0){
            acceleration_flick=new Vector2(1,0);
        }else{
             acceleration_flick=new Vector2(-1,0);
        }
        float startTime = Time.time;
        float startposition=AnchoredPosition;
        float duration=0.5f;
        float target =move*infinityScroll.ItemScale;
        while(Time.time - startTime < duration) {
            AnchoredPosition=startposition+(target *(Time.time - startTime)/duration);
            yield return 0;
        }
        // wait gates map_jump and icon_jump so only one jump animation runs at a time.
        wait=true;
    }
    bool wait=true;
    public void map_jump(int move){
        if (wait){
            wait=false;
            StartCoroutine(StartAnimation(-move)); 
            
        }

    }

     public void icon_jump(int move){
        if (wait){
            wait=false;
            // Moves by the difference between the requested item and crrent_world, negated like
            // map_jump.
            StartCoroutine(StartAnimation(-(move-crrent_world)));      
        }
        
    }

    // スクロールのドラッグイベントを親へ伝達
    void Start() {
        // Gives every child long-press button a reference to this scroll.
        base.Start();
        FixedLongPressButton[] pressedButtons = GetComponentsInChildren<FixedLongPressButton>();
        foreach (FixedLongPressButton button in pressedButtons) {
            button.scroll = this;
        }
    }

    [SerializeField]
    private FixedLongPressButton pressedButton;

    /// <summary>
    /// Records the button being pressed and reports whether a drag is in progress.
    /// </summary>
    public bool CheckPressedStill(FixedLongPressButton button) {
        pressedButton = button;
        return isDrag ? true : false;
    }
}
