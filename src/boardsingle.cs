/*
 * Builds a hand-authored single-player level. After the same slide-in as the random board, it
 * parses mapdata[level], spawns each listed unit or object, then records per-team unit counts on
 * the main component. Start also copies this level's move allowance into main and clears its
 * dead-unit count. Positions come from the data, and only portals get a mirrored twin.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class boardsingle : MonoBehaviour {
	
	/// <summary>
	/// Indexes both mapdata and levelmoves, so both arrays need an entry at this index.
	/// </summary>
	public int level;
	public string[] mapdata;
	
	public int[] levelmoves;
	
	public GameObject[] units;
	public GameObject[] obj;
	
	[HideInInspector]
	public float lerpeff = 0;
	
	private float lerpeffs = 0;
	
	private GameObject mc;
	
	private Color[] tcolor = new Color[10];
	private Color[] colorpointer = new Color [10];
	
	private Color[] singletcolor = new Color[40];
	private Color[] singlecolorpointer = new Color [40];
	
	void Start () {
	  
	  StartCoroutine(Lerp());
	  
	  mc = Camera.main.gameObject;
	  
	  tcolor = mc.GetComponent<main>().tcolor;
	  colorpointer = mc.GetComponent<main>().colorpointer;
	  
	  singletcolor = mc.GetComponent<main>().singletcolor;
	  singlecolorpointer = mc.GetComponent<main>().singlecolorpointer;
	  
	  mc.GetComponent<main>().levelmoves = levelmoves[level];
	  
	  mc.GetComponent<main>().deadunit = 0;
	 }
	 
	 void Update () {
	   
		Vector3 p = transform.localPosition;
		p.y = lerpeff*10;
		transform.localPosition = p;
	   
	 }
	 
	 IEnumerator GenerateLevel(int minn, int maxn){
	 	
	 	int i;
	 	
	 	mc.GetComponent<main>().won = -1;
	 	
	 	int unitno0 = 0;
	 	int unitno1 = 0;
	 	
	 	yield return null;
	 	
	 	// Entries are split on single spaces and fields on commas; an entry with five fields is a
	 	// unit, and any other count is read as an object from its first four fields.
	 	string[] splitlevel = mapdata[level].Split(" "[0]);
	 	
	 	for(i=0;i<splitlevel.Length;i++){
	 		
	 		//Int Unit type, X, Y, Size, Team
	 		//Int Object 1, X, Y, rotation
	 		
	 		string[] splitnums = splitlevel[i].Split(","[0]);
	 		Vector2 pos;
	 		if(splitnums.Length == 5){
	 		//Unit
	 		int unittype = int.Parse(splitnums[0]);
	 		pos = new Vector2(float.Parse(splitnums[1]),float.Parse(splitnums[2]));
	 		int size = int.Parse(splitnums[3]);
	 		// For example "0,2,3,4,1" makes a type 0 unit at cell (2,3) with size 0.2*4/6 ≈ 0.133
	 		// on team 1.
	 		NewUnit(pos,size,unittype,int.Parse(splitnums[4]));
	 		
	 		// Team 0 counts toward side 0, and any other team value counts toward side 1.
	 		if(int.Parse(splitnums[4]) == 0) unitno0++;
	 		else unitno1 ++;
	 		}else{
	 			//Object
	 			int objtype = int.Parse(splitnums[0]);
	 			pos = new Vector2(float.Parse(splitnums[1]),float.Parse(splitnums[2]));
	 			int rotran = int.Parse(splitnums[3]);
	 			NewObj(pos,rotran,objtype);
	 		
	 		
	 		}
	 		
	 		yield return null;
	 		
	 	}
	 	
	 	mc.GetComponent<main>().unitno[0] = unitno0;
	 	mc.GetComponent<main>().unitno[1] = unitno1;
	 	
	 }
	 
	 public void NewUnit(Vector2 pos, int size, int unittype, int team){
	 	
	 	GameObject g;
	 	
	 	g = Instantiate(units[unittype],transform.position + (Vector3)(pos * 0.7f) - new Vector3(2.55f,3.15f,0),Quaternion.identity);
	 		Quaternion rot = g.transform.localRotation;
	 		Vector3 euler = rot.eulerAngles;
	 		euler.z = Random.Range(0,360);
	 		rot.eulerAngles = euler;
	 		g.transform.localRotation = rot;
	 		// Colours come from the 40-entry single-player tables, indexed through the team's
	 		// teamcolor entry.
	 		g.GetComponent<unit>().color = singletcolor[mc.GetComponent<main>().teamcolor[team]];
	 		g.GetComponent<unit>().colorpointer = singlecolorpointer[mc.GetComponent<main>().teamcolor[team]];
	 		g.GetComponent<unit>().team = team;
	 		g.GetComponent<unit>().size = 0.2f*(size/6f);
	 		
	 }
	 
	 public void NewObj(Vector2 pos, int rotran, int objtype){
	 	
	 	GameObject g;
	 	
	 	// Same cell-to-world mapping as units: cell (1,1) lands at the board position plus (-1.85,
	 	// -2.45), and rotation steps by 45 degrees.
	 	g = Instantiate(obj[objtype],transform.position + (Vector3)(pos * 0.7f) - new Vector3(2.55f,3.15f,0),Quaternion.identity);
	 		Quaternion rot = g.transform.localRotation;
	 		Vector3 euler = rot.eulerAngles;
	 		euler.z = rotran*45;
	 		rot.eulerAngles = euler;
	 		g.transform.localRotation = rot;
	 		
	 		// Only portals (type 2) get a twin at (7,9) - pos with the same rotation, e.g.
	 		// "2,1,1,3" puts portals at (1,1) and (6,8), both turned 135 degrees.
	 		if(objtype == 2){
	 		g = Instantiate(obj[objtype],transform.position + (Vector3)((new Vector2(7,9) - pos) * 0.7f) - new Vector3(2.55f,3.15f,0),Quaternion.identity);
	 		rot = g.transform.localRotation;
	 		euler = rot.eulerAngles;
	 		euler.z = rotran*45;
	 		rot.eulerAngles = euler;
	 		g.transform.localRotation = rot;
	 		}
	 }
	 
	 IEnumerator Lerp(){
	 	
	 	lerpeff = 1;
	 	
	 	for(int i =0;i<50;i++){
	 	lerpeff = Mathf.Lerp(lerpeff,0,Time.deltaTime*7);
	 	yield return null;
	 	}
	 	
	 	lerpeff = 0;
	 	
	 	StartCoroutine(GenerateLevel(2,7));
	 	
	 }
	 
	 public void Leave(){
	 	// Destroys the board at once, with no shrink animation.
	 	Destroy(gameObject);
	}
	 
	 
	 void OnTriggerEnter2D(Collider2D other) {
	 	if(other.gameObject.GetComponent<unit>() != null) GetComponent<AudioSource>().Play();
	}
	 
}
