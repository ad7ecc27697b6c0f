/*
 * Builds a randomly generated two-team board. On start it slides the board down into place, then
 * spawns pairs of units and obstacle objects. Each pair sits on a cell and its point-mirrored
 * cell, so both teams get the same layout. Team colours and the enabled unit and object lists are
 * read from, and the win flag and unit counts are written to, the main component on the main
 * camera.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class board : MonoBehaviour {
	
	public GameObject[] units;
	public GameObject[] obj;
	
	/// <summary>
	/// Update places the board at local y = lerpeff*10, so 1 is ten units up and 0 is resting.
	/// </summary>
	public float lerpeff = 0;
	
	private float lerpeffs = 0;
	
	private GameObject mc;
	
	private Color[] tcolor = new Color[10];
	private Color[] colorpointer = new Color [10];
	
	void Start () {
	  
	  // Lerp touches only lerpeff before its first yield, and mc is cached below long before
	  // GenerateLevel reads it 50 frames later.
	  StartCoroutine(Lerp());
	  
	  mc = Camera.main.gameObject;
	  
	  tcolor = mc.GetComponent<main>().tcolor;
	  colorpointer = mc.GetComponent<main>().colorpointer;
	 }
	 
	 void Update () {
	   
		Vector3 p = transform.localPosition;
		p.y = lerpeff*10;
		transform.localPosition = p;
	   
	 }
	 
	 IEnumerator GenerateLevel(int minn, int maxn){
	 	
	 	// Integer Random.Range excludes its maximum, so the +1 makes the pair count run from minn
	 	// to maxn inclusive; object pairs (0 to 4) are added only when some object type is
	 	// enabled, which keeps GetObj off an empty list.
	 	int no = Random.Range(minn, maxn + 1);
	 	int objno;
	 	if(checkobjno() == 1) objno = Random.Range(0, 5);
	 	else objno = 0;
	 	
	 	// Slot i holds the chosen cell and slot no+objno+i its mirror; unfilled slots stay zero,
	 	// which no cell equals since coordinates start at 1.
	 	Vector2[] flag = new Vector2[no*2 + objno*2];
	 	
	 	int i;
	 	int i2;
	 	GameObject g;
	 	int ransize;
	 	int unittype;
	 	int objtype;
	 	
	 	mc.GetComponent<main>().won = -1;
	 	
	 	int portalcount = 0;
	 	
	 	yield return null;
	 	
	 	for(i=0;i<no+objno;i++){
	 		
	 		bool repeat;
	 		Vector2 pos;
	 		
	 		//Find a free cell whose mirrored cell is free too
	 		do{
	 			repeat = false;
	 			// Cells span x 1 to 6 and y 1 to 8; since every stored cell has its mirror stored
	 			// too, a free pos implies a free mirror. With GenerateLevel(2,7) at most 22 of 48
	 			// cells are used.
	 			pos = new Vector2(Random.Range(1,7),Random.Range(1,9));
	 			for(i2=0;i2<(no+objno)*2;i2++){
	 				if(flag[i2] != Vector2.zero && flag[i2] == pos) repeat = true;
	 			}
	 		}while(repeat);
	 		
	 		flag[i] = pos;
	 		// Reflection through the grid centre, e.g. (2,3) maps to (5,6).
	 		flag[no+objno+i] = new Vector2(7,9) - pos;
	 		
	 		if(i < no){
	 			//Unit pair, one for each team
	 			ransize = Random.Range(3,6);
	 			unittype = GetUnit();
	 			
	 			g = Instantiate(units[unittype],transform.position + (Vector3)(pos * 0.7f) - new Vector3(2.55f,3.15f,0),Quaternion.identity);
	 			SetRotationZ(g, Random.Range(0,360));
	 			g.GetComponent<unit>().color = tcolor[mc.GetComponent<main>().teamcolor[0]];
	 			g.GetComponent<unit>().colorpointer = colorpointer[mc.GetComponent<main>().teamcolor[0]];
	 			g.GetComponent<unit>().team = 0;
	 			// ransize 3 to 5 gives sizes 0.1 to about 0.167; both units of a pair share type
	 			// and size.
	 			g.GetComponent<unit>().size = 0.2f*(ransize/6f);
	 			
	 			g = Instantiate(units[unittype],transform.position + (Vector3)((new Vector2(7,9) - pos) * 0.7f) - new Vector3(2.55f,3.15f,0),Quaternion.identity);
	 			SetRotationZ(g, Random.Range(0,360));
	 			g.GetComponent<unit>().color = tcolor[mc.GetComponent<main>().teamcolor[1]];
	 			g.GetComponent<unit>().colorpointer = colorpointer[mc.GetComponent<main>().teamcolor[1]];
	 			g.GetComponent<unit>().team = 1;
	 			g.GetComponent<unit>().size = 0.2f*(ransize/6f);
	 		}else{
	 			//Object pair, only one portal pair per board
	 			objtype = GetObj();
	 			// A second portal roll spawns nothing, yet its cells stay marked in flag.
	 			if(objtype != 2 || portalcount == 0){
	 				int rotran = Random.Range(0,8);
	 				
	 				g = Instantiate(obj[objtype],transform.position + (Vector3)(pos * 0.7f) - new Vector3(2.55f,3.15f,0),Quaternion.identity);
	 				SetRotationZ(g, rotran*45);
	 				
	 				g = Instantiate(obj[objtype],transform.position + (Vector3)((new Vector2(7,9) - pos) * 0.7f) - new Vector3(2.55f,3.15f,0),Quaternion.identity);
	 				SetRotationZ(g, rotran*45);
	 			}
	 			if(objtype == 2 && portalcount == 0) portalcount++;
	 		}
	 		
	 		yield return null;
	 		
	 	}
	 	
	 	// Objects add nothing to either team's unit total.
	 	mc.GetComponent<main>().unitno[0] = no;
	 	mc.GetComponent<main>().unitno[1] = no;
	 	
	 }
	 
	 private static void SetRotationZ(GameObject g, float z){
	 	Quaternion rot = g.transform.localRotation;
	 	Vector3 euler = rot.eulerAngles;
	 	euler.z = z;
	 	rot.eulerAngles = euler;
	 	g.transform.localRotation = rot;
	 }
	 
	 IEnumerator Lerp(){
	 	
	 	lerpeff = 1;
	 	
	 	for(int i =0;i<50;i++){
	 	// Each frame keeps about 1 - 7*deltaTime of the value: at 60 fps about 0.883, so after 50
	 	// frames roughly 0.002 remains before the snap to zero.
	 	lerpeff = Mathf.Lerp(lerpeff,0,Time.deltaTime*7);
	 	yield return null;
	 	}
	 	
	 	lerpeff = 0;
	 	
	 	StartCoroutine(GenerateLevel(2,7));
	 	
	 }
	 
	 /// <summary>
	 /// Same easing as Lerp applied to scale, shrinking the board before destroying it; it must be
	 /// run through StartCoroutine.
	 /// </summary>
	 public IEnumerator Leave(){
	 	
	 	lerpeffs = 1;
	 	
	 	for(int i =0;i<50;i++){
	 	lerpeffs = Mathf.Lerp(lerpeffs,0,Time.deltaTime*7);
	 	transform.localScale = new Vector3(lerpeffs,lerpeffs,1);
	 	yield return null;
	 	}
	 	
	 	lerpeffs = 0;
	 	
	 	Destroy(gameObject);
	 	
	 }
	 
	 public int GetUnit(){
	 	
	 	// Gathers enabled indices and picks one uniformly, e.g. flags {1,0,1} give r = [0,2] and
	 	// return 0 or 2.
	 	int[] r = new int[20];
	 	int g = 0;
	 	
	 	for(int b=0;b<mc.GetComponent<main>().unittex.Length;b++){
	 		if(mc.GetComponent<main>().enabledunit[b] == 1){
	 			r[g] = b;
	 			g++;
	 		}
	 	}
	 	
	 	int x = Random.Range(0,g);
	 	return r[x];
	 }
	 
	 public int GetObj(){
	 	
	 	int[] r = new int[20];
	 	int g = 0;
	 	
	 	for(int b=0;b<mc.GetComponent<main>().objtex.Length;b++){
	 		if(mc.GetComponent<main>().enabledobj[b] == 1){
	 			r[g] = b;
	 			g++;
	 		}
	 	}
	 	
	 	int x = Random.Range(0,g);
	 	return r[x];
	 }
	 
	 public int checkobjno(){
	 	
	 	for(int b=0;b<mc.GetComponent<main>().objtex.Length;b++){
	 		if(mc.GetComponent<main>().enabledobj[b] == 1) return 1;
	 	}
	 	
	 	return 0;
	 }
	 
	 void OnTriggerEnter2D(Collider2D other) {
	 	if(other.gameObject.GetComponent<unit>() != null) GetComponent<AudioSource>().Play();
	}
	 
}
