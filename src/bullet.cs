/*
 * Drives one projectile or effect object whose behaviour is picked by the integer btype: Start
 * sets up per-type timing, scale and sound, Update grows or spins it and checks its expiry, and
 * the trigger handlers apply pushes, explosions, portal jumps or absorption. Several coroutines
 * (Lerp, Kill, Dead, LaserDead, Shrink, InPortal) animate scale over a fixed number of steps, and
 * Lerp, InPortal and Update share the lerpeff field as a 0-to-1 shrink factor. Units receive
 * "InPortal" from the portal type through SendMessage, and the portaling field gates which objects
 * may enter a portal.
 */
using System.Collections;

[System.Serializable]
public class bullet : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Selects every branch in Start, Update and both trigger handlers; values with no case in a
    /// switch do nothing there.
    /// </summary>
    public int btype;
    /// <summary>
    /// Seconds added to the start time to give btimer; only types 0 and 1 check it.
    /// </summary>
    public float blife;
    public float range;
    /// <summary>
    /// Push strength type 2 applies along the direction away from its centre.
    /// </summary>
    public float aforce;
    /// <summary>
    /// Prefab spawned at this position by Explode.
    /// </summary>
    public UnityEngine.GameObject bulletobj;
    [UnityEngine.HideInInspector]
    public int portaling;
    [UnityEngine.HideInInspector]
    public UnityEngine.GameObject from;
    
    /// <summary>
    /// Absolute Time.time at which types 0 and 1 expire.
    /// </summary>
    private float btimer;
    /// <summary>
    /// Main camera object, whose main component's won field is polled; -2 removes types 3 to 6.
    /// </summary>
    private UnityEngine.GameObject mc;
    /// <summary>
    /// Shrink factor: Update scales by (1 - lerpeff), so 0 is full size and 1 is invisible.
    /// </summary>
    private float lerpeff;
    /// <summary>
    /// Copied from the firing unit's size; scales the type 6 field and the type 7 laser length and
    /// push.
    /// </summary>
    private float size;

    public virtual IEnumerator Start()
    {
        this.btimer = UnityEngine.Time.time + this.blife;
        this.mc = UnityEngine.Camera.main.gameObject;

        switch (this.btype)
        {
            case 2:
                this.GetComponent<UnityEngine.AudioSource>().Play();
                // The radius stays zero for one frame and is then set to range, so the full blast
                // area appears in a single step after spawning.
                this.GetComponent<UnityEngine.CircleCollider2D>().radius = 0;
                yield return null;
                this.GetComponent<UnityEngine.CircleCollider2D>().radius = this.range;
                this.StartCoroutine(this.Dead());
                break;
            case 3:
            case 4:
            case 5:
                // Board objects have no from, and keep size 0.
                if (this.from != null)
                    this.size = this.from.gameObject.GetComponent<unit>().size;
                // Scale starts at zero, and Lerp then takes lerpeff from 1 toward 0, so Update
                // grows the object to full size.
                this.transform.localScale = new UnityEngine.Vector3(0, 0, 1);
                this.StartCoroutine(this.Lerp());
                break;
            case 6:
                if (this.from.gameObject != null)
                    this.size = this.from.gameObject.GetComponent<unit>().size;
                var position = this.transform.position;
                // Moves the type 6 object to z 0.2 before it starts growing.
                position.z = 0.2f;
                this.transform.position = position;
                this.transform.localScale = new UnityEngine.Vector3(0, 0, 1);
                this.StartCoroutine(this.Lerp());
                break;
            case 7:
                if (this.from.gameObject != null)
                    this.size = this.from.gameObject.GetComponent<unit>().size;
                this.GetComponent<UnityEngine.AudioSource>().Play();
                var scale = this.transform.localScale;
                scale.y = 0;
                this.transform.localScale = scale;
                // Recoil on the shooter, opposite the laser direction; with size 2 the force is
                // 130 along -right.
                this.from.GetComponent<UnityEngine.Rigidbody2D>().AddForce(this.transform.right * -this.size * 65);
                // The laser keeps a zero height for one frame, then jumps to size * 10 and
                // LaserDead thins it out.
                yield return null;
                var grown = this.transform.localScale;
                grown.y = this.size * 10;
                this.transform.localScale = grown;
                this.StartCoroutine(this.LaserDead());
                break;
        }
    }

    public virtual void Update()
    {
        switch (this.btype)
        {
            case 1:
                // For types 0 and 1, Lerp is never started, so lerpeff stays 0 and the scale stays
                // 0.15 unless InPortal raises it.
                this.transform.localScale = new UnityEngine.Vector3(0.15f * (1 - this.lerpeff), 0.15f * (1 - this.lerpeff), 1);
                if (UnityEngine.Time.time > this.btimer)
                    this.Explode();
                break;
            case 0:
                this.transform.localScale = new UnityEngine.Vector3(0.15f * (1 - this.lerpeff), 0.15f * (1 - this.lerpeff), 1);
                if (UnityEngine.Time.time > this.btimer)
                    this.StartCoroutine(this.Kill());
                break;
            case 3:
                this.transform.localScale = new UnityEngine.Vector3(0.15f * (1 - this.lerpeff), 0.15f * (1 - this.lerpeff), 1);
                if (this.mc.GetComponent<main>().won == -2)
                    this.StartCoroutine(this.Kill());
                break;
            case 4:
                this.transform.localScale = new UnityEngine.Vector3((4 * (1 - this.lerpeff)), 1 * (1 - this.lerpeff), 1);
                if (this.mc.GetComponent<main>().won == -2)
                    this.StartCoroutine(this.Kill());
                break;
            case 5:
                this.transform.localScale = new UnityEngine.Vector3(0.15f * (1 - this.lerpeff), 0.15f * (1 - this.lerpeff), 1);
                // Adds 2 degrees of spin about z on each frame.
                var x = this.transform.localRotation.eulerAngles.z + 2;
                var r = this.transform.localRotation;
                var v = r.eulerAngles;
                v.z = x;
                r.eulerAngles = v;
                this.transform.localRotation = r;
                if (this.mc.GetComponent<main>().won == -2)
                    this.StartCoroutine(this.Kill());
                break;
            case 6:
                // Full size is six times the shooter's size; for example, size 0.5 gives a scale
                // of 3.
                this.transform.localScale = new UnityEngine.Vector3((this.size * 6) * (1 - this.lerpeff), (this.size * 6) * (1 - this.lerpeff), 1);
                if (this.mc.GetComponent<main>().won == -2)
                    this.StartCoroutine(this.Kill());
                break;
        }
    }
    
    public virtual void OnTriggerEnter2D(UnityEngine.Collider2D other)
    {
        switch (this.btype)
        {
            case 0:
                if (other.gameObject.GetComponent<unit>() != null && other.gameObject != this.from)
                {
                    // Pushes the hit unit along this bullet's facing, using four times its current
                    // speed as the force.
                    other.gameObject.GetComponent<UnityEngine.Rigidbody2D>().AddForce(this.transform.right * this.gameObject.GetComponent<UnityEngine.Rigidbody2D>().velocity.magnitude * 4);
                    this.StartCoroutine(this.Kill());
                    this.GetComponent<UnityEngine.AudioSource>().Play();
                }
                if (other.gameObject.GetComponent<bullet>() != null)
                    if (other.gameObject.GetComponent<bullet>().btype == 4)
                    {
                        this.StartCoroutine(this.Kill());
                        this.GetComponent<UnityEngine.AudioSource>().Play();
                    }
                break;
            case 1:
                if (other.gameObject.GetComponent<bullet>() != null)
                {
                    if (other.gameObject.GetComponent<bullet>().btype == 4)
                        this.Explode();
                }
                break;
            case 2:
                if (other.gameObject.GetComponent<unit>() != null)
                    other.gameObject.GetComponent<UnityEngine.Rigidbody2D>().AddForce(UnityEngine.Vector3.Normalize(other.gameObject.transform.position - this.transform.position) * this.aforce);
                break;
            case 3:
                // Explodes on contact with any unit or with a type 2 blast, so blasts can set off
                // other type 3 objects.
                if (other.gameObject.GetComponent<unit>() != null || (other.gameObject.GetComponent<bullet>() != null && other.gameObject.GetComponent<bullet>().btype == 2))
                    this.Explode();
                break;
            case 5:
                if (other.gameObject.GetComponent<unit>() != null)
                    if (other.gameObject.GetComponent<unit>().portaling == 0)
                        other.gameObject.GetComponent<unit>().SendMessage("InPortal", this.transform.position);
                if (other.gameObject.GetComponent<bullet>() != null)
                    if (other.gameObject.GetComponent<bullet>().btype != 7 && other.gameObject.GetComponent<bullet>().btype != 2 && other.gameObject.GetComponent<bullet>().btype != 6)
                        if (other.gameObject.GetComponent<bullet>().portaling == 0)
                            other.gameObject.GetComponent<bullet>().SendMessage("InPortal", this.transform.position);
                break;
            case 6:
                if (other.gameObject.GetComponent<unit>() != null)
                    if (other.gameObject.GetComponent<unit>().team != this.from.gameObject.GetComponent<unit>().team)
                    {
                        other.gameObject.GetComponent<UnityEngine.Rigidbody2D>().velocity = UnityEngine.Vector3.zero;
                        // On an enemy unit this object shrinks itself away, while an enemy bullet
                        // below is the one shrunk.
                        this.StartCoroutine(this.Shrink(this.gameObject));
                    }
                if (other.gameObject.GetComponent<bullet>() != null)
                    if (other.gameObject.GetComponent<bullet>().from != null && (other.gameObject.GetComponent<bullet>().from.gameObject.GetComponent<unit>().team != this.from.gameObject.GetComponent<unit>().team))
                    {
                        other.gameObject.GetComponent<UnityEngine.Rigidbody2D>().velocity = UnityEngine.Vector3.zero;
                        this.StartCoroutine(this.Shrink(other.gameObject));
                    }
                break;
            case 7:
                if (other.gameObject.GetComponent<unit>() != null && other.gameObject != this.from)
                    other.gameObject.GetComponent<UnityEngine.Rigidbody2D>().AddForce(this.transform.right * this.size * 10 * 5);
                break;
        }
    }
    
    public virtual void OnTriggerExit2D(UnityEngine.Collider2D other)
    {
        switch (this.btype)
        {
            case 5:
                if (other.gameObject.GetComponent<unit>() != null)
                    if (other.gameObject.GetComponent<unit>().portaling == 2)
                        other.gameObject.GetComponent<unit>().portaling = 0;
                if (other.gameObject.GetComponent<bullet>() != null)
                    if (other.gameObject.GetComponent<bullet>().portaling == 2)
                        other.gameObject.GetComponent<bullet>().portaling = 0;
                break;
        }
    }
    
    public virtual IEnumerator Shrink(UnityEngine.GameObject obj)
    {
        int i;
        float lerpeff = 1;
        // Each step keeps about 88 percent at 60 frames per second (deltaTime 0.0167 times 7 is
        // 0.117), so after 60 steps about 0.0006 of the size is left.
        for (i = 0; i < 60; i++)
        {
            lerpeff = UnityEngine.Mathf.Lerp(lerpeff, 0, UnityEngine.Time.deltaTime * 7);
            obj.transform.localScale = new UnityEngine.Vector3(lerpeff * 0.15f, lerpeff * 0.15f, 1);
            yield return null;
        }
        lerpeff = 0;
        UnityEngine.Object.Destroy(obj);
    }
    
    public virtual IEnumerator Kill()
    {
        // The collider is turned off first, so a dying bullet makes no more trigger hits during
        // its fade.
        this.gameObject.GetComponent<UnityEngine.Collider2D>().enabled = false;
        this.gameObject.GetComponent<UnityEngine.Rigidbody2D>().velocity = UnityEngine.Vector2.zero;
        int i;
        float lerpeff = 1;
        for (i = 0; i < 60; i++)
        {
            lerpeff = UnityEngine.Mathf.Lerp(lerpeff, 0, UnityEngine.Time.deltaTime * 7);
            // The fade starts from 0.3, twice the 0.15 that Update sets for bullets.
            this.transform.localScale = new UnityEngine.Vector3(lerpeff * 0.3f, lerpeff * 0.3f, 1);
            yield return null;
        }
        lerpeff = 0;
        UnityEngine.Object.Destroy(this.gameObject);
    }
    
    public virtual void Explode()
    {
        UnityEngine.Object.Instantiate(this.bulletobj, this.transform.position, UnityEngine.Quaternion.identity);
        UnityEngine.Object.Destroy(this.gameObject);
    }

    public virtual IEnumerator Dead()
    {
        int i;
        float lerpeff = 1;
        for (i = 0; i < 60; i++)
        {
            lerpeff = UnityEngine.Mathf.Lerp(lerpeff, 0, UnityEngine.Time.deltaTime * 7);
            this.transform.localScale = new UnityEngine.Vector3(lerpeff * 0.3f, lerpeff * 0.3f, 1);
            // Each step waits at least 0.01 seconds, but the lerp rate still uses the frame's
            // deltaTime.
            yield return new UnityEngine.WaitForSeconds(0.01f);
        }
        lerpeff = 0;
        // The collider stays enabled until the fade ends, so the blast keeps pushing units that
        // enter during the whole fade.
        this.gameObject.GetComponent<UnityEngine.Collider2D>().enabled = false;
        UnityEngine.Object.Destroy(this.gameObject);
    }
    
    public virtual IEnumerator LaserDead()
    {
        int i;
        // Starts at the height Start gave the laser and shrinks only y, with the width fixed at
        // 0.3.
        float lerpeff = this.size * 10;
        for (i = 0; i < 60; i++)
        {
            lerpeff = UnityEngine.Mathf.Lerp(lerpeff, 0, UnityEngine.Time.deltaTime * 7);
            this.transform.localScale = new UnityEngine.Vector3(0.3f, lerpeff, 1);
            yield return new UnityEngine.WaitForSeconds(0.01f);
        }
        lerpeff = 0;
        this.gameObject.GetComponent<UnityEngine.Collider2D>().enabled = false;
        UnityEngine.Object.Destroy(this.gameObject);
    }
    
    public virtual IEnumerator Lerp()
    {
        int i;
        // Writes the shared field that Update reads, and does not set the scale itself.
        this.lerpeff = 1;
        for (i = 0; i < 60; i++)
        {
            this.lerpeff = UnityEngine.Mathf.Lerp(this.lerpeff, 0, UnityEngine.Time.deltaTime * 7);
            yield return null;
        }
        this.lerpeff = 0;
    }
    
    public virtual IEnumerator InPortal(UnityEngine.Vector3 pos)
    {
        int i;
        // Velocity is saved before the object is frozen, so it can be restored after the jump.
        UnityEngine.Vector3 velocity = this.GetComponent<UnityEngine.Rigidbody2D>().velocity;
        this.portaling = 1;
        this.lerpeff = 0;
        for (i = 0; i < 30; i++)
        {
            // Raises lerpeff toward 1 over 30 steps, so Update shrinks the object while it is held
            // still.
            this.lerpeff = UnityEngine.Mathf.Lerp(this.lerpeff, 1, UnityEngine.Time.deltaTime * 20);
            this.GetComponent<UnityEngine.Rigidbody2D>().velocity = UnityEngine.Vector3.zero;
            yield return new UnityEngine.WaitForSeconds(0.01f);
        }
        this.lerpeff = 1;
        // The exit is the portal position mirrored through the origin, with z kept: a portal at
        // (3, -2) sends it to (-3, 2).
        this.transform.position = new UnityEngine.Vector3(0 - pos.x, 0 - pos.y, this.transform.position.z);
        this.GetComponent<UnityEngine.Rigidbody2D>().velocity = velocity;
        this.lerpeff = 0;
        // Set to 2 rather than 0, so the object cannot be sent into a portal again until it leaves
        // one.
        this.portaling = 2;
    }
}
