/*
 * A pressable switch that turns a set of PoweredEntity objects on or off, depending on turn, when
 * something collides with its button. BuildEntity finds the parts, draws lines to each entity and
 * calls SetDevicePower with the opposite of turn, so the switch starts armed. A collision then
 * calls SetDevicePower with the pressed value. That pushes power to the entities, recolours the
 * lines and particles, and moves state to Down. FixedUpdate presses the button down over several
 * steps and ends in Done, after which collisions are ignored. SetDevicePower and ChangeButtonScale
 * are protected so PowerTimer can reuse them.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerSwitch : BaseEntity {

    protected enum State {
        Up,
        Down,
        Done
    }
    /// <summary>
    /// Up means armed and ready for a collision, and Down animates the press. Done is final in this
    /// class, but PowerTimer moves it back to Up.
    /// </summary>
    protected State state = State.Up;

    public enum Turn {
        On,
        Off
    }
    /// <summary>
    /// Sets which way a press drives the entities: On powers them and Off cuts their power.
    /// </summary>
    public Turn turn = Turn.On;

    private Transform button;
    private Transform arrow;
    private Vector3 btnScale;

    private ParticleSystem particle;

    private PlinkController plink;

    public PoweredEntity[] poweredEntity;
    private List<LineRenderer> lines;
    public Material lineMaterial;

    /// <summary>
    /// Applied to the button in Start, and only when turn is Off.
    /// </summary>
    private Color offButtonColor = new Color(0.5f, 0f, 0f, 1f);
    private Color lineOff = new Color(0f, 0f, 0f, 0f);
    public Color lineOn = new Color(0f, 0f, 0f, 1f);

    public AudioClip audioClick;
    public AudioClip audioOn;
    public AudioClip audioOff;

    ///////////////////////////////////////////////////////////////////////////

    protected void Start() {
        BuildEntity();

        if (turn == Turn.Off) {
            button.renderer.material.SetColor("_Color", offButtonColor);
        }
    }

    public override void BuildEntity() {
        button = transform.FindChild("Button");
        AddCollisionEvent(button.transform.FindChild("Collider").gameObject);

        btnScale = button.localScale;
        button.localScale = btnScale;

        arrow = transform.FindChild("Arrow");

        particle = GetComponentInChildren<ParticleSystem>();
        particle.startColor = new Color(1f, 0f, 0f);

        plink = GameObject.FindGameObjectWithTag("Player").GetComponent<PlinkController>();

        BuildLineRenderers();
        // Sets the opposite of the pressed result, with no audio. For either value of turn, this
        // leaves state at Up with the arrow visible.
        SetDevicePower(turn != Turn.On, false);
    }

    private void BuildLineRenderers() {
        lines = new List<LineRenderer>();

        Transform lineParent = transform.FindChild("_LineParent");
        if (lineParent != null) {
            DestroyImmediate(lineParent.gameObject);
        }

        lineParent = new GameObject("_LineParent").transform;
        lineParent.transform.parent = transform;

        foreach (PoweredEntity pE in poweredEntity) {
            GameObject go = new GameObject("_LineTo[" + pE.name + "]");
            go.transform.parent = lineParent.transform;

            go.AddComponent<UVTextureOffset>().rate.Set(-0.25f, 0f);

            LineRenderer new_line = go.AddComponent<LineRenderer>();
            new_line.renderer.sharedMaterial = lineMaterial;

            new_line.SetWidth(0.2f, 0.2f);
            new_line.SetVertexCount(2);

            new_line.SetPosition(0, transform.position);
            new_line.SetPosition(1, pE.GetPowerOrigin());

            new_line.SetColors(lineOff, lineOff);

            lines.Add(new_line);
        }
    }

    ///////////////////////////////////////////////////////////////////////////

    public override void OnCollisionEvent(ColliderCallback.Type type, Collider2D mCollider, Collision2D collision) {
        // Only an armed switch reacts, so repeated collisions during or after the press do
        // nothing.
        if (state != State.Up) {
            return;
        }

        if (type == ColliderCallback.CollisionEnter) {
            SetDevicePower(turn == Turn.On, true);
        }
    }

    protected virtual void SetDevicePower(bool on, bool useAudio) {

        if (useAudio) {
            // The click and on/off sounds use fixed values here, unlike PowerClock, which scales
            // its volume by distance.
            PlayAudio(audioClick, false, 0.2f, 1f);
            PlayAudio(on ? audioOn : audioOff, false, 0.3f, 1f);
        }
        Color col = on ? lineOn : lineOff;
        
        foreach (LineRenderer line in lines) {
            line.SetColors(col, col);
        }

        foreach (PoweredEntity pE in poweredEntity) {
            pE.SetPower(on);
        }

        // Particles turn green when the entities are powered and red when they are not.
        particle.startColor = on ? new Color(0f, 1f, 0f) : new Color(1f, 0f, 0f);

        // dir is true when the call reverses the switch's action and false when it performs the
        // action. For example, with turn On and on true, dir is false, so state becomes Down and
        // the arrow is hidden.
        bool dir =  (!on && turn == Turn.On ||
                     (on && turn == Turn.Off));
        state = (dir ? State.Up : State.Down);
        arrow.renderer.enabled = dir;
    }

    ///////////////////////////////////////////////////////////////////////////

    protected bool ChangeButtonScale(float height, float ratio) {
        // With ratio 0.95, each call moves btnScale.z 5% of the way toward height. It snaps to
        // height once within 0.01 and returns true. For example, going from z 4 to 1.5, the gap of
        // 2.5 drops below 0.01 after 108 calls.
        btnScale.z = height*(1f-ratio) + btnScale.z*ratio;

        if (Mathf.Abs(btnScale.z - height) < 0.01f) {
            btnScale.z = height;
            button.localScale = btnScale;
            return true;
        }
        button.localScale = btnScale;
        return false;
    }

    private void FixedUpdate() {
        switch(state) {
        case State.Down:
            // The return value is the only way out of Down. The press ends when the button reaches
            // depth 1.5.
            if (ChangeButtonScale(1.5f, 0.95f))
                state = State.Done;
            break;
        case State.Up:
        case State.Done:
            break;
        }
    }
}
