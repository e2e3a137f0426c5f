/*
 * A PowerSwitch whose action reverses itself after duration seconds and then re-arms. A press goes
 * Down as in the base class and restarts loadTimer. While Down, the load bar drains and a bleep
 * speeds up. When loadTimer finishes, SetDevicePower reverses the power, and Done raises the
 * button to depth 4 before returning to Up.
 */
using UnityEngine;

public class PowerTimer : PowerSwitch {

    public float duration = 10f;
    private Transform loadOrigin;
    private Transform loadTop;
    private Vector3 loadScale;
    private Timer loadTimer;
    private Timer audioTimer = new Timer(1f);

    public AudioClip audioBleep;

    ///////////////////////////////////////////////////////////////////////////

    private void Start() {
        BuildEntity();
        // base.Start calls the virtual BuildEntity again, so setup runs twice. The base rebuild
        // removes its old _LineParent first.
        base.Start();
    }

    public override void BuildEntity() {
        loadOrigin = transform.FindChild("LoadOrigin");
        loadTop = transform.FindChild("Load_Top");
        loadScale = loadOrigin.localScale;

        loadTimer = new Timer(duration);

        base.BuildEntity();
    }

    protected void SetLoadPercent(float percent, float ratio) {
        // Uses the same 5%-per-step easing as ChangeButtonScale. loadTop is then placed at the end
        // of the bar along the up direction.
        loadScale.y = percent*(1f-ratio) + loadScale.y*ratio;

        if (Mathf.Abs(loadScale.y - percent) < 0.01f) {
            loadScale.y = percent;
        }
        loadOrigin.localScale = loadScale;

        loadTop.position = loadOrigin.position + transform.up*loadScale.y;
    }

    ///////////////////////////////////////////////////////////////////////////

    protected override void SetDevicePower(bool on, bool useAudio) {
        base.SetDevicePower(on, useAudio);
        // Every power change restarts the countdown from duration, including the first one made by
        // BuildEntity.
        loadTimer.SetDuration(duration);
        loadTimer.Reset();
    }

    private void FixedUpdate() {
        switch(state) {
        case State.Down:
            ChangeButtonScale(1.5f, 0.95f);
            SetLoadPercent(loadTimer.InvRatio(), 0.95f);

            // The bleep timer runs 1 + 3 * Ratio times as fast as the countdown advances, and the
            // pitch rises with Ratio. At Ratio 1, bleeps come four times as often as at the start.
            if (audioTimer.Update(Time.deltaTime * (1f + loadTimer.Ratio()*3f) )) {
                PlayNewAudio(audioBleep, 0.1f, 1f + loadTimer.Ratio());
                audioTimer.Reset();
            }
            if (loadTimer.Update(Time.deltaTime)) {
                // Reverses the pressed action. The base class sets state to Up here, but the next
                // line overrides it with Done so the button rises first.
                SetDevicePower(turn != Turn.On, true);
                state = State.Done;
            }
            break;

        case State.Up:
            break;

        case State.Done:
            if (ChangeButtonScale(4f, 0.95f))
                state = State.Up;
            break;
        }
    }
}
