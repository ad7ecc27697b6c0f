 using UnityEngine;
 using System.Collections;
 
 
 /// <summary>
 /// Game piece for a two-team turn-based game: on its team's turn the player drags from it to aim,
 /// and on release it either launches itself or fires a bullet, then passes the turn.
 /// </summary>
 [System.Serializable]
 public class unit : MonoBehaviour {
     [HideInInspector]
     public int team = 0;
     [HideInInspector]
     public Color color = Color.white;
     [HideInInspector]
     public Color colorpointer = Color.white;
     [HideInInspector]
     public float size = 1.0f;
     public GameObject effect;
     
     /// <summary>
     /// Scaled by size to give the body's mass in Start, e.g. weight 1 and size 0.4 give mass 2.
     /// </summary>
     public float weight = 1.0f;
     public float force = 50.0f;
     
     /// <summary>
     /// Used in Release only when the team's type is nonzero: 0 pushes the unit, 1 fires bulletobj.
     /// </summary>
     public int atype = 0;
     public float bforce = 100.0f;
     
     public GameObject bulletobj;
     public GameObject pointarrow;
     /// <summary>
     /// Set to 1 while InPortal runs and 2 once it has finished.
     /// </summary>
     [HideInInspector]
     public int portaling = 0;
     
     /// <summary>
     /// Shrink amount: 0 shows the unit at full size, 1 at zero size.
     /// </summary>
     private float lerpeff;
     private GameObject mc;
     /// <summary>
     /// 1 while this unit owns the current aim; the game's uniting field acts as a lock so only one
     /// unit drags at once.
     /// </summary>
     private int dragging = 0;
     private GameObject tpointarrow;
     
     public void Start () {
         GetComponent<SpriteRenderer>().color = color;
         transform.localScale = new Vector3(0,0,1);
         StartCoroutine(Lerp());
         GetComponent<Rigidbody2D>().mass = weight*(size/0.2f);
         
         mc = Camera.main.gameObject;
     }
     
     public void Update () {
         
         // Coroutines that run after Update can overwrite this scale within the same frame.
         transform.localScale = new Vector3(size*(1-lerpeff),size*(1-lerpeff),1); 
         
         if (mc.GetComponent<main>().pturn == team) GetComponent<SpriteRenderer>().color = color;
         else GetComponent<SpriteRenderer>().color = color * 0.7f;
         
         // Kill disables the collider, so this starts the coroutine only once per unit.
         if (mc.GetComponent<main>().won == -2 && GetComponent<Collider2D>().enabled) StartCoroutine(Kill());
         
         if (mc.GetComponent<main>().pausing == 0 && GetComponent<Collider2D>() == Physics2D.OverlapPoint(mc.GetComponent<main>().mpos) && mc.GetComponent<main>().uniting == null && mc.GetComponent<main>().pturn == team) {
             dragging = 1;  
             mc.GetComponent<main>().uniting = gameObject;    
             tpointarrow = Instantiate(pointarrow, transform.position, Quaternion.identity);
             tpointarrow.transform.Find("dir").GetComponent<SpriteRenderer>().color = colorpointer*0.7f;
         }
         
         // The code treats a pointer position of (-10,-10) as the release of the drag.
         if (mc.GetComponent<main>().pausing == 0 && dragging == 1 && mc.GetComponent<main>().mpos == new Vector2(-10,-10)) {
             lerpeff = 0;
             if (tpointarrow.transform.localScale.x >= 0.1f) {
                 Release();
                 dragging = 0;
                 mc.GetComponent<main>().uniting = null;
                 Destroy(tpointarrow);
                 // The turn alternates between teams 0 and 1.
                 mc.GetComponent<main>().pturn = (mc.GetComponent<main>().pturn+1)%2;
             } else {
                 dragging = 0;
                 mc.GetComponent<main>().uniting = null;
                 Destroy(tpointarrow);      
             }       
         }
         
         if (dragging == 1) {
             GetComponent<SpriteRenderer>().color = color * 0.7f;
             // Adding 180 degrees points the arrow away from the pointer, like a slingshot: a
             // pointer straight to the right gives atan2 0, angle 180, and an arrow facing left.
             float angle = 180 + 180/Mathf.PI * Mathf.Atan2( mc.GetComponent<main>().mpos.y - transform.position.y,
       			mc.GetComponent<main>().mpos.x - transform.position.x);
             Quaternion r = tpointarrow.transform.localRotation;
             Vector3 e = r.eulerAngles;
             e.z = angle;
             r.eulerAngles = e;                   
                              
             tpointarrow.transform.localRotation = r;  
             // The arrow length equals the pointer distance, capped at 1.
             tpointarrow.transform.localScale = new Vector3(1,1,1)*Mathf.Clamp(Vector2.Distance(mc.GetComponent<main>().mpos, new Vector2(transform.position.x,transform.position.y)),0,1);
             
             // The unit shrinks as the pull grows: a pull of 0.5 shows it at half size.
             lerpeff = Mathf.Clamp(tpointarrow.transform.localScale.x, 0.2f, 0.8f);
             
             if (tpointarrow.transform.localScale.x < 0.2f) {
                 GetComponent<SpriteRenderer>().color = color;
                 tpointarrow.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
             }
         }
         else if (mc.GetComponent<main>().pturn == team) GetComponent<SpriteRenderer>().color = color;
     }
     
     public void Release() {
         // Multiplying by mass makes the change in velocity independent of the unit's weight; a
         // full pull pushes with force times mass.
         if (mc.GetComponent<main>().type[team] == 0) GetComponent<Rigidbody2D>().AddForce(tpointarrow.transform.right*tpointarrow.transform.localScale.x * force*GetComponent<Rigidbody2D>().mass);
         else switch (atype) {
             case 0: 
                 GetComponent<Rigidbody2D>().AddForce(tpointarrow.transform.right*tpointarrow.transform.localScale.x * force*GetComponent<Rigidbody2D>().mass);
                 break;
             case 1:
                 GameObject tbullet = Instantiate(bulletobj, transform.position, transform.rotation);
                     
                 float angle = tpointarrow.transform.localRotation.eulerAngles.z;
                 Quaternion r = tbullet.transform.localRotation;
                 Vector3 e = r.eulerAngles;
                 e.z = angle;
                 r.eulerAngles = e;                   
                              
                 tbullet.transform.localRotation = r;  
                         
                 // The bullet's push uses the shooter's mass, not the bullet's.
                 tbullet.GetComponent<Rigidbody2D>().AddForce(tpointarrow.transform.right*tpointarrow.transform.localScale.x * bforce*GetComponent<Rigidbody2D>().mass);      
                 
                 tbullet.transform.Find("bullet").gameObject.GetComponent<SpriteRenderer>().color = color*1;
                 tbullet.GetComponent<bullet>().from = gameObject;
                 break;
         }       
         
         // Every release uses up a move, whether the unit moved or fired.
         mc.GetComponent<main>().levelmoves-=1;
     }
     
     /// <summary>
     /// Grow-in over 60 frames: lerpeff eases from 1 toward 0, then is set to exactly 0.
     /// </summary>
     public IEnumerator Lerp() {
         lerpeff = 1;
         for (int i = 0; i < 60; i++) {
             lerpeff = Mathf.Lerp(lerpeff, 0, Time.deltaTime*7);
             yield return null;
         }
         lerpeff = 0;
     }
     
     /// <summary>
     /// Holds the unit still and shrinks it over 30 short waits, then moves it to the point
     /// opposite pos through the origin and restores the saved velocity.
     /// </summary>
     public IEnumerator InPortal(Vector3 pos) {
         Vector3 velocity = GetComponent<Rigidbody2D>().velocity;
         portaling = 1;
         lerpeff = 0;
         for (int i = 0; i < 30; i++) {
             lerpeff = Mathf.Lerp(lerpeff, 1, Time.deltaTime*20);
             GetComponent<Rigidbody2D>().velocity = Vector3.zero;
             yield return new WaitForSeconds(0.01f);
         }
         lerpeff = 1;
         transform.position = new Vector3(0-pos.x, 0-pos.y, transform.position.z);
         GetComponent<Rigidbody2D>().velocity = velocity;
         lerpeff = 0;
         portaling = 2;
     }
     
     public void OnTriggerEnter2D (Collider2D other) {
         if (other.gameObject.tag == "Finish") {
             GetComponent<Rigidbody2D>().velocity = Vector2.zero;
             StartCoroutine(Kill());
         }
     }
     
     public void OnCollisionEnter2D (Collision2D other) {
         GetComponent<AudioSource>().Play();
     }
     
     /// <summary>
     /// The unit is reported as lost only while won is -1. Disabling the collider stops any new
     /// drag or repeated kill, then the unit shrinks from full size over 60 frames and is
     /// destroyed.
     /// </summary>
     public IEnumerator Kill() {
         lerpeff = 1;
         if (mc.GetComponent<main>().won==-1) mc.SendMessage("ReduceUnit", team);
         gameObject.GetComponent<Collider2D>().enabled = false;
         for (int i = 0; i < 60; i++) {
             lerpeff = Mathf.Lerp(lerpeff, 0, Time.deltaTime*7);
             gameObject.transform.localScale = new Vector3(size*(lerpeff),size*(lerpeff),1); 
             yield return null;
         }
         lerpeff = 0;
         Destroy(gameObject);
     }
 }
