/*
 * Plays an opening or closing scale tween on this object and records in state which tween last
 * finished; Open and OtherOpen play the same tween.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class Popups : MonoBehaviour
{
	public TweenScale open;
	public TweenScale close;
	
    /// <summary>
    /// Until a tween completes, state holds the enum's default value, Open.
    /// </summary>
    public State state { get; private set;}
    public enum State { Open, Close, UnUsed}

    void Start()
    {
        open.Setup(gameObject);
        open.scaleEndAsObservable.Subscribe(_ => {
            state = State.Open;
        });
        close.Setup(gameObject);
        close.scaleEndAsObservable.Subscribe(_ => {
            state = State.Close;
        });
    }
    public void Open() {
        open.Play();
    }

    public void OtherOpen() {
        open.Play();
    }
    public void Close() {
        close.Play();
    }
}
