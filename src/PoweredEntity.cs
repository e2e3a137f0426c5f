/*
 * Holds a device's on/off state and animates each change over a delay instead of switching at
 * once. SetPower sets change and restarts powerTimer. FixedUpdate then passes a ratio to
 * OnPowerEvent on each step until the timer finishes, and flips power at the end. Subclasses draw
 * their visuals in OnPowerEvent.
 */
using UnityEngine;

/// <summary>
/// Base class for powerered entities
/// </summary>
public class PoweredEntity : BaseEntity {

    public enum Power {
        Off,
        On
    }
    public Power power = Power.Off;
    private bool change = false; 

    private Timer powerTimer = new Timer(1f);

    protected virtual void Start () {
        // Brings a subclass's visuals to the initial power state at once, with no ramp.
        OnPowerEvent(power == Power.On ? 1 : 0);
    }
    
    protected virtual void FixedUpdate () {
        switch(power) {
        case Power.Off:
            if (change) {
                TurningOn();
            }
            break;
        case Power.On:
            if (change) {
                TurningOff();
            }
            break;
        }
    }

    protected virtual void OnPowerEvent(float ratio) {}

    private void TurningOn() {
        if (!powerTimer.Update(Time.fixedDeltaTime)) {
            OnPowerEvent(powerTimer.Ratio());
        } else {
            OnPowerEvent(1);
            // power flips only after the ramp completes. This means IsOn stays false while turning
            // on and stays true while turning off.
            power = Power.On;
            change = false;
        }
    }

    private void TurningOff() {
        if (!powerTimer.Update(Time.fixedDeltaTime)) {
            OnPowerEvent(powerTimer.InvRatio());
        } else {
            OnPowerEvent(0);
            power = Power.Off;
            change = false;
        }
    }

    public void SetPower(bool on) {
        // The test compares against power, which lags behind during a ramp. SetPower(false) during
        // a turn-on is ignored and the ramp continues, while a repeated SetPower(true) restarts
        // the ramp.
        if ((on && power == Power.On) ||
            (!on && power == Power.Off)) {
                return;
        }
        powerTimer.Reset();
        change = true;
    }

    protected void SetPowerDelay(float time) {
        powerTimer.SetDuration(time);
    }

    public bool IsOn() {
        return (power == Power.On);
    }

    public virtual Vector3 GetPowerOrigin() {
        return transform.position;
    }
}
