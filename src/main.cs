/*
 * Runs the whole screen flow from one component with immediate-mode GUI: OnGUI switches on
 * GUIstate to draw the main menu, the unit and object choice, the two-player match, the tutorial
 * pages, the scrolling level map and a single level. A screen changes when GUIstate is set and
 * Lerp coroutines start; they ease entries of lerpeff from 1 to 0, and the drawing code uses those
 * values for fades and slides. A match runs on a board instantiated from boardobj and held in
 * tboard, which gets a Leave message and is replaced on a rematch. ReduceUnit, CountWin and
 * Countdown turn unit losses into the result held in won, and that result switches the match
 * screens to their result buttons. Escape and the Back Menu buttons reload scene 0.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.Advertisements;
using Random = UnityEngine.Random;

[System.Serializable]
public class main : MonoBehaviour
{
/// <summary>
/// Picks the screen OnGUI draws: 0 menu, 1 unit choice, 2 multiplayer, 4 tutorial, 5 level map, 6
/// single level; 3 draws nothing.
/// </summary>
[HideInInspector]public int GUIstate = 0;
/// <summary>
/// The team whose controls are active; Buttons greys out the other team's controls, and -1, set
/// during the steps-out countdown, matches neither team.
/// </summary>
[HideInInspector]public int pturn = 0;
public String version;
public Color[] tcolor;
public Color[] colorpointer;
public Color[] singletcolor;
public Color[] singlecolorpointer;
public GUIStyle[] style;
public GameObject[] boardobj;
public Texture[] unittex;

/// <summary>
/// One flag per unit tile in UnitChoice, 1 when chosen, so it needs at least as many entries as
/// unittex has; enabledobj does the same for objtex.
/// </summary>
public int[] enabledunit = new int[3];
public Texture[] objtex;
public int[] enabledobj = new int[3];
public Texture[] tex;
public Texture[] tuttex;
/// <summary>
/// Current tutorial page, indexing tuttex; reaching 4 reloads the menu scene, so only pages 0 to 3
/// are ever shown.
/// </summary>
public int tut = 0;
public int maxlv = 0;
public Color[] levelcolors;
public String[] levelstitle;
[HideInInspector]public int levelmoves = 0;
/// <summary>
/// Time.time at which the steps-out countdown ends, plus one second; 0 while none is running.
/// </summary>
float lvcountdown = 0;
/// <summary>
/// Count of team 0 units lost, used with the survivors to rate a finished level with up to three
/// stars.
/// </summary>
[HideInInspector]public int deadunit = 0;
/// <summary>
/// World position of the current press, or (-10,-10) when nothing is pressed; lmpos holds the
/// previous frame's value.
/// </summary>
[HideInInspector]public Vector2 mpos;
[HideInInspector]public Vector2 lmpos;
[HideInInspector]public GameObject uniting;
[HideInInspector]public int[] unitno = new int[2];
/// <summary>
/// Match result: -2 or -1 while playing, -3 for a draw, otherwise the index of the winning team.
/// </summary>
[HideInInspector]public int won = -2;
[HideInInspector]public int[] teamcolor = new int[2];

[HideInInspector]public int pausing=0;
/// <summary>
/// Animation values eased from 1 to 0 by Lerp: 0 screen change, 1 second panel, 2 no-unit warning,
/// 3 result, 4 tile pop, 5 tutorial, 6 pause menu offset.
/// </summary>
float[] lerpeff = new float[10];
int sw;
int sh;
/// <summary>
/// Scale from an 800-pixel-wide layout to the real screen width; every rect and font size is
/// multiplied by it.
/// </summary>
float sr;

/// <summary>
/// Per-team choice made with the two tile buttons in Buttons, 0 or 1.
/// </summary>
[HideInInspector]public int[] type = new int[2];
GameObject tboard;
int cancel = 0;
int mute = 0;
/// <summary>
/// Drag speed of the level map; maproll is its accumulated scroll offset in pixels.
/// </summary>
float maprollv;
float maproll;
int level=0;

/// <summary>
/// Time.time at which a team with no units loses, or -1 while no such countdown runs; winsec is its
/// length and wteam the team that ran out.
/// </summary>
float wintimer=-1;
int winsec=5;
int wteam;

public void Start()
{
	sw = Screen.width;
	sh = Screen.height;

	sr = sw/800f;

	// Example: a 1600-pixel-wide screen gives sr 2, so the 60-point font becomes 120.
	style[0].fontSize = (int)(60*sr);
	style[6].fontSize = (int)(60*sr);
	style[4].fontSize = (int)(40*sr);
	style[8].fontSize = (int)(60*sr);
	style[9].fontSize = (int)(70*sr);
	// A pause left by the back key or a menu button must not freeze the reloaded scene.
	Time.timeScale = 1;
	// Starting lerpeff[0] at 1 makes the menu fade in and slide into place, because case 0 draws
	// with 1-lerpeff[0] as alpha.
	StartCoroutine(Lerp(0));
}


public void Update()
{
	// Screen size and scale are read again every frame, so a rotation or resize is followed.
	sw = Screen.width;
	sh = Screen.height;

	sr = sw/800f;

	MousePos();

	// Escape reloads the menu scene from any other screen and quits only from the menu.
	if(GUIstate!=0)
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
		Application.LoadLevel(0);
		}
	}else{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
}

public void OnGUI()
{
	int i;
	switch(GUIstate)
	{
		case 0:
			GUI.color = new Color(1,1,1,1-lerpeff[0]);
			// The height keeps the background's 2480 by 3570 proportions at full screen width.
			GUI.DrawTexture(new Rect(0,0,sw,sw/2480f*3570f),tex[0]);

			GUI.Label(new Rect(10*sr,sh-60*sr - lerpeff[0]*100,400*sr,50*sr)," <Version Beta "+version+">");
			if(GUI.Button(new Rect(sw/2 - 200*sr , sh/2-25*sr - lerpeff[0]*100 + 70*sr , 400*sr, 70*sr)," Battle! ",style[0]))
			{
				GUIstate = 1;
				// Restarting Lerp(0) fades the menu out, since case 1 draws the old Battle! button
				// with alpha lerpeff[0], while Lerp(1) fades in the new panel through
				// 1-lerpeff[1].
				StartCoroutine(Lerp(1));
				StartCoroutine(Lerp(0));
			}
			if(GUI.Button(new Rect(sw/2 - 200*sr , sh/2-25*sr + 130*sr - lerpeff[0]*100 + 50*sr , 400*sr, 70*sr)," How to play? ",style[0]))
			{
				GUIstate = 4;
				StartCoroutine(Lerp(1));
				StartCoroutine(Lerp(5));
			}
			if(GUI.Button(new Rect(sw/2 - 200*sr , sh/2-25*sr + 240*sr - lerpeff[0]*100 + 50*sr , 400*sr, 70*sr)," Levels ",style[0]))
			{
				GUIstate = 5;
				StartCoroutine(Lerp(1));
				StartCoroutine(Lerp(0));
			}
			GUI.Label(new Rect(sw - 500*sr , sh - 200*sr , 490*sr, 70*sr), "Enjoy the game?\n Give us a rate! ->",style[4]);
			if(GUI.Button(new Rect(sw - 100*sr , sh - 200*sr , 90*sr, 180*sr),string.Empty,style[7]))
			{
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.dranoro.DotsBattle");
			}
			break;

		case 1:
			GUI.color = new Color(1,1,1,lerpeff[0]);
			GUI.Button(new Rect(sw/2 - 200*sr , sh/2-25*sr + (1-lerpeff[0])*100 , 400*sr, 50*sr)," Battle! ",style[0]);

			GUI.color = new Color(1,1,1,1-lerpeff[1]);
			UnitChoice();
			GUI.Label(new Rect(sw/2 - 200*sr , sh/2-25*sr - lerpeff[1]*100 + 50*sr , 400*sr, 50*sr),"\nChoose what units and objects to play",style[4]);
			if(GUI.Button(new Rect(sw/2 - 200*sr , sh/2-25*sr - lerpeff[1]*100 , 400*sr, 70*sr)," Multiplayer ",style[0]))
			{
				// With no unit chosen the match does not start; Lerp(2) instead flashes the
				// overlay that UnitChoice draws over every unit tile.
				if(checkunitno()==1)
				{
				GUIstate = 2;
				Getteamcolor();
				tboard = Instantiate(boardobj[0],Vector3.zero,Quaternion.identity);
				StartCoroutine(Lerp(1));
				StartCoroutine(Lerp(0));
				}else{
					StartCoroutine(Lerp(2));
				}
			}
			break;

		case 2:
			GUI.color = new Color(1,1,1,lerpeff[1]);
			GUI.Button(new Rect(sw/2 - 200*sr , sh/2-25*sr + (1-lerpeff[0])*100 , 400*sr, 70*sr)," Multiplayer ",style[0]);
			Buttons(0,colorpointer[teamcolor[0]]);
			// Team 1's controls are drawn rotated 180 degrees about the screen centre, so the two
			// teams' controls face opposite edges; the rotation also applies to the drawing after
			// it.
			GUIUtility.RotateAroundPivot(180,new Vector2(sw/2,sh/2));
			Buttons(1,colorpointer[teamcolor[1]]);
			
			Countdown();

			// A draw turns back upright before showing its button, and so does a team 0 win, while
			// a team 1 win stays rotated toward that team's side.
			if(won!=-1 && won!=-2)
			{	
			if(won==-3)
			{
				GUIUtility.RotateAroundPivot(180,new Vector2(sw/2,sh/2));
				GUI.color = new Color(0.8f,0.8f,0.8f,1)*(1-lerpeff[3]);
				if(GUI.Button(new Rect(sw/2 - 200*sr , sh/2-25*sr  - lerpeff[3]*100 , 400*sr, 70*sr)," Draw ",style[0]))
				{
					// A rematch clears the result, picks new colours and swaps the board for a
					// fresh one.
					won=-2;
					Getteamcolor();
					tboard.SendMessage("Leave");
					tboard =  Instantiate(boardobj[0],Vector3.zero,Quaternion.identity);
					print(won);
				}
			}else{
				if(won==0)GUIUtility.RotateAroundPivot(180,new Vector2(sw/2,sh/2));

				GUI.color = colorpointer[teamcolor[won]]*(1-lerpeff[3]);
				if(GUI.Button(new Rect(sw/2 - 200*sr , sh/2-25*sr  - lerpeff[3]*100 , 400*sr, 70*sr)," Color won ",style[0]))
				{
					won=-2;
					Getteamcolor();
					tboard.SendMessage("Leave");

					// One chance in three of showing an ad per rematch. The in-game restart button
					// in Buttons uses one in eight.
					if(Random.Range(0,3)==1)Advertisement.Show();

					tboard =  Instantiate(boardobj[0],Vector3.zero,Quaternion.identity);
				}
				if(GUI.Button(new Rect(sw/2 - 200*sr , sh/2+80*sr - lerpeff[3]*100*sr , 400*sr, 70*sr), "Back Menu",style[0]))
				{
					Application.LoadLevel(0);
				}
			}
			}
			break;

		case 3:

			break;
		case 4:
			GUI.color = new Color(1,1,1,0.8f-lerpeff[5]);
			GUI.DrawTexture(new Rect(sw/2 - 400*sr , sh/2-400*sr - (1-lerpeff[5])*100 , 800*sr, 800*sr), tuttex[tut]);
			if( GUI.Button(new Rect(sw/2 - 200*sr , sh-60*sr - (1-lerpeff[5])*100 , 400*sr, 70*sr)," <Next page> ",style[0]))
			{
				tut ++;
				if(tut == 4)Application.LoadLevel(0);
			}
			break;
			
		case 5:
			GUI.color = new Color(1,1,1,lerpeff[0]);
			GUI.Button(new Rect(sw/2 - 200*sr , sh/2-25*sr + (1-lerpeff[0])*100 , 400*sr, 50*sr)," <Battle!> ",style[0]);

			GameObject.Find("Background").GetComponent<SpriteRenderer>().color = new Color(0,0,0,0.3f+lerpeff[0]);
			
			GUI.color = new Color(1,1,1,1-lerpeff[1]);
			// The map moves ten times the drag speed each frame. While pressed, the speed is the
			// vertical change since the last frame; once released it decays to 95% per frame; on
			// the first pressed frame lmpos is still -10, so the old speed is kept.
			maproll-=maprollv*10;
			if((lmpos.y!=-10)&&(mpos.y!=-10)) {maprollv = mpos.y-lmpos.y;}else if(mpos.y==-10){maprollv*=0.95f;}

			// Levels stack upward 170 scaled pixels apart, with an extra 200 between groups of
			// ten; each group opens with a title in its colour and ends with a larger button.
			// Example at sr 1: index 12 sits 2040+200 pixels above sh/2, plus maproll.
			for(i=0;i<maxlv;i++)
			{
				if(i%10==0){GUI.color = levelcolors[i/10];GUI.Label(new Rect(sw/2 - 100*sr , maproll +sh/2-170*sr*i - 50*sr - i/10*200*sr + 200*sr , 200*sr, 200*sr), string.Empty+levelstitle[i/10],style[4]);
}
				if(i%10==9)
				{
					if(GUI.Button(new Rect(sw/2 - 100*sr , maproll + sh/2-170*sr*i - 50*sr- i/10*200*sr , 200*sr, 200*sr), string.Empty+(i+1),style[8]))
					{
						OpenLevel(i);
						StartCoroutine(Lerp(1));
						GUIstate = 6;
					}
				}else{
					if(GUI.Button(new Rect(sw/2 - 75*sr , maproll + sh/2-170*sr*i - i/10*200*sr , 150*sr, 150*sr), string.Empty+(i+1),style[8]))
					{
						OpenLevel(i);
						StartCoroutine(Lerp(1));
						GUIstate = 6;
					}
				}
			}
			break;
		
		case 6:
			// Solo play is always team 0's turn. The steps-out countdown sets pturn to -1, which
			// greys out all controls while it runs (lvcountdown set).
			if(lvcountdown==0)pturn = 0;
			Buttons(0,singlecolorpointer[teamcolor[0]]);
			
			GUI.Label(new Rect(sw/2 - 150*sr , 10*sr + lerpeff[0]*100*sr , 300*sr, 200*sr),"Level "+(level+1),style[9]);
			// The steps label uses half the font size, and the size is doubled back afterwards for
			// the other labels.
			style[9].fontSize = (int)(style[9].fontSize*0.5f);
			GUI.Box(new Rect(sw/2 - 150*sr , 10*sr + lerpeff[0]*100*sr+50*sr , 300*sr, 200*sr),levelmoves+" steps",style[9]);
			style[9].fontSize = style[9].fontSize*2;
		
			// Once the steps run out with no result and no win countdown, a six-second countdown
			// shows 5 down to 0 and at 0 counts the level as lost (won 1). Example: started at
			// Time.time 10, lvcountdown is 16 and the loss comes once Time.time passes 15.
			if(levelmoves<=0){
				if( (won==-1 || won == -2) && wintimer==-1)
				{
				pturn = -1;
					GUI.Label(new Rect(sw/2 - 150*sr , 10*sr + lerpeff[0]*100*sr+200*sr , 300*sr, 200*sr)," "+(int)(lvcountdown-Time.time-1),style[9]);

					if(lvcountdown==0)lvcountdown = Time.time+6;
					if((int)(lvcountdown-Time.time-1) == 0)
					{
						if((won==-1||won==-2))
						{
							lvcountdown=0;levelmoves = 2;
							won = 1;
							StartCoroutine(Lerp(3));
						}
					}
				}
			}

			Countdown();

			print("won:"+won);
			if(won!=-1 && won!=-2){
				print("ok");
				// A draw takes team 1's colour.
				GUI.color = singlecolorpointer[teamcolor[won==-3 ? 1 : won]]*(1-lerpeff[3]);
				string gwname;
				string greason;
				lvcountdown=0;
				
				// Setting levelmoves to 2 keeps the steps-out branch above from running while the
				// result is shown.
				levelmoves = 2;


				if(won==0)
				{
					greason = "Enemies\n eliminated!";
					gwname = "<Next map?>";
				}else{
					greason = "Enemies\nstill there :'(";
					gwname = "<Try again>";
				}

				print(3*(GetUnitno(0)*1f/(GetUnitno(0)+deadunit))-1);

				// i runs from -1 while it is below 3*survivors/(survivors+lost)-1, placing stars
				// 80 pixels apart around the centre. Example: 4 survivors and none lost gives 2,
				// so three stars; 2 and 2 gives 0.5, so two; no survivors gives -1, so none.
				for(i=-1;i<3*(GetUnitno(0)*1f/(GetUnitno(0)+deadunit))-1;i++)GUI.DrawTexture(new Rect(sw/2 - 35*sr*(1-lerpeff[3])+80*sr*i , sh/2+100*sr-35*sr*(1-lerpeff[3]), 70*sr*(1-lerpeff[3]), 70*sr*(1-lerpeff[3])), tex[1]);


				GUI.Box(new Rect(sw/2 - 200*sr , sh/2-25*sr  - lerpeff[3]*100*sr-200*sr , 400*sr, 180*sr),greason,style[9]);

				if(GUI.Button(new Rect(sw/2 - 200*sr , sh/2+60*sr  - lerpeff[3]*100*sr , 400*sr, 70*sr), "Back Menu",style[0]))
				{
				Application.LoadLevel(0);
				}
				if(GUI.Button(new Rect(sw/2 - 200*sr , sh/2-25*sr  - lerpeff[3]*100*sr , 400*sr, 70*sr), gwname,style[0]))
				{
				tboard.SendMessage("Leave");
				// Only a win offers the next map; endgameopen opens either the next level or the
				// same one.
				StartCoroutine(endgameopen(gwname=="<Next map?>"));
				won=-2;

				if(Random.Range(0,3)==1)Advertisement.Show();
				}
			}
			break;
	}
}



public void OpenLevel(int id)
{
	// The player always gets colour 0, and the enemy colour follows the level's group of ten: id
	// 23 gives colour 3.
	teamcolor[0]=0;
	teamcolor[1]=id/10+1;

	level = id;
	tboard = Instantiate(boardobj[1],Vector3.zero,Quaternion.identity);
	tboard.GetComponent<boardsingle>().level = id;
}



public IEnumerator endgameopen(bool nextmap)
{
	// Waiting one frame makes the new board appear on the frame after Leave was sent to the old
	// one.
	yield return null;
	
	if(nextmap){level++;OpenLevel(level);}else OpenLevel(level);
}


public void Buttons(int id,Color color)
{
	// The type selectors and the pause menu are drawn only while no result is set; the selectors
	// also hide while a win countdown runs.
	if(won==-1 || won==-2){
	if(wintimer==-1){
	// The chosen type is drawn in the team colour and the other at 70% brightness; on another
	// team's turn both tints are replaced with grey.
	if(type[id]==0)
	{
	GUI.color = new Color(color.r,color.g,color.b,(1-lerpeff[0])*0.8f);
	}else{
	GUI.color = new Color(color.r*0.7f,color.g*0.7f,color.b*0.7f,(1-lerpeff[0])*0.8f);
	}
	if(pturn!=id)GUI.color = new Color(0.7f,0.7f,0.7f,0*(1-lerpeff[0])*0.5f);
	if(GUI.Button(new Rect(10*sr , sh-210*sr+lerpeff[0]*100*sr , 200*sr, 200*sr) ," ",style[1]))
	{
		type[id] = 0;
	}

	if(type[id]==1)
	{
	GUI.color = new Color(color.r,color.g,color.b,(1-lerpeff[0])*0.8f);
	}else{
	GUI.color = new Color(color.r*0.7f,color.g*0.7f,color.b*0.7f,(1-lerpeff[0])*0.8f);
	}
	if(pturn!=id)GUI.color = new Color(0.7f,0.7f,0.7f,0*(1-lerpeff[0])*0.5f);
	if(GUI.Button(new Rect(220*sr , sh-210*sr+lerpeff[0]*100*sr , 200*sr, 200*sr) ," ",style[2]))
	{
		type[id] = 1;
	}
	}

	if(pausing==1)
	{
		// Resume and Back Menu both clear pausing and set timeScale back to 1 before acting.
		if(GUI.Button(new Rect(sw/2-200*sr , sh/2-50*sr+-lerpeff[6]*100*sr,400*sr,70*sr),"Resume" ,style[0]))
		{
			pausing=1-pausing;
			Time.timeScale=1-pausing;
		}
		if(GUI.Button(new Rect(sw/2-200*sr , sh/2+50*sr+-lerpeff[6]*100*sr,400*sr,70*sr),"Back Menu" ,style[0]))
		{
			pausing=1-pausing;
			Time.timeScale=1-pausing;
			Application.LoadLevel(0);
		}
	}

	}

	GUI.color = new Color(color.r,color.g,color.b,(1-lerpeff[0])*0.8f);
	if(pturn!=id)GUI.color = new Color(0.7f,0.7f,0.7f,(1-lerpeff[0])*0.5f);
	if(tboard!=null)GUI.Label(new Rect(sw-400*sr , sh-210*sr+lerpeff[0]*100*sr , 250*sr, 200*sr)," Score: "+GetUnitno(id),style[6]);

	float boardlerp = 0;
	// boardlerp is the board's own animation value. Pause and restart stay greyed out while it is not 0.
	if(tboard!=null)if(tboard.GetComponent<board>()==null)boardlerp = tboard.GetComponent<boardsingle>().lerpeff; else boardlerp = tboard.GetComponent<board>().lerpeff;
	if(pturn!=id || boardlerp!=0)GUI.color = new Color(0.7f,0.7f,0.7f,(1-lerpeff[0])*0.8f);
	else if(GUI.Button(new Rect(sw-110*sr , sh-220*sr+lerpeff[0]*100*sr , 100*sr , 100*sr)," ",style[10])){
		// Order matters here: timeScale takes the old pausing value, so 0 pauses and 1 resumes,
		// and only then is pausing flipped.
		Time.timeScale = pausing;
		pausing = 1 - pausing;
	}

	if(wintimer==-1)
	if(pturn!=id || boardlerp!=0)GUI.color = new Color(0.7f,0.7f,0.7f,(1-lerpeff[0])*0.8f);
	else if(GUI.Button(new Rect(sw-110*sr , sh-110*sr+lerpeff[0]*100*sr , 100*sr , 100*sr)," ",style[3])){
		won=-2;
		Getteamcolor();
		tboard.SendMessage("Leave");
		// In a level, restart reopens the same level through endgameopen; in multiplayer a new
		// board is made at once.
		if(GUIstate==6)StartCoroutine(endgameopen(false));else
		tboard =  Instantiate(boardobj[0],Vector3.zero,Quaternion.identity);
		
		if(Random.Range(0,8)==1)Advertisement.Show();
	}
}


public void MousePos()
{
	Vector3 tp;
	lmpos = mpos;
	// Touch takes priority over the mouse; the sentinel (-10,-10) marks no press, and the map
	// scroll checks for it.
	if(Input.touchCount>=1){
		tp = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
		mpos = new Vector2(tp.x,tp.y);
	}else if(Input.GetMouseButton(0)){
		tp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		mpos = new Vector2(tp.x,tp.y);
	}else
	mpos = new Vector2(-10,-10);
}

public IEnumerator Lerp(int id)
{
	int i;

	// Each frame moves the value toward 0 by the fraction deltaTime*5 for 200 frames, then snaps
	// it to 0; at 60 fps about 92% remains after each frame. Starting it again for the same id
	// resets that value to 1.
	for(lerpeff[id]=1,i=0;i<200;i++){ lerpeff[id] = Mathf.Lerp(lerpeff[id],0,Time.deltaTime*5);yield return null;}
	
	lerpeff[id]=0;
}


/// <summary>
/// When both teams are empty the match ends at once as a draw; when only one team is empty CountWin
/// starts a timer instead.
/// </summary>
public void ReduceUnit(int team){

	unitno[team] -= 1;
	if(team==0)deadunit+=1;

	if(unitno[team]<=0 && unitno[(team+1)%2]<=0)
		{
			won = -3;
			StartCoroutine(Lerp(3));
			wintimer=-1;
		}else if(unitno[team]<=0)CountWin(team);
		print(unitno[team]);
}


// The countdown that CountWin starts, shown and ended in multiplayer (case 2) and in a level (case 6).
public void Countdown()
{
	if(wintimer!=-1)
	{
		if(wteam==1 && GUIstate==2)GUIUtility.RotateAroundPivot(180,new Vector2(sw/2,sh/2));
		GUI.Label(new Rect(sw/2 - 150*sr , 10*sr + lerpeff[0]*100*sr+200*sr , 300*sr, 200*sr)," "+(int)(wintimer-Time.time),style[9]);

		if(Time.time>wintimer)
		{
			wintimer=-1;
			// When the timer runs out the counts are checked again: both empty is a draw, the
			// counted team still empty gives the win to the other team, and if it has units again
			// nothing is decided.
			if(unitno[wteam]<=0 && unitno[(wteam+1)%2]<=0)
			{
				won = -3;
				StartCoroutine(Lerp(3));
			}else if(unitno[wteam]<=0)
			{
				StartCoroutine(Lerp(3));
				won =(wteam+1)%2;
			}
		}
	}
}


public void CountWin(int team)
{
	// Example: winsec 5 called at Time.time 20 ends the countdown once Time.time passes 25.
	wintimer=Time.time+winsec;
	wteam = team;
}

public void UnitChoice()
{
	int i;

	for(i=0;i<unittex.Length;i++)
	{
		if(enabledunit[i]==1)GUI.color = new Color(1,1,0.9f,1);else GUI.color = Color.white;
		// Tiles are 200 pixels wide and centred as a row, so three tiles at sr 1 start 300 left of
		// centre. lerpeff[4] grows each tile by up to 20 and shifts it back by 10 to keep it
		// centred.
		GUI.DrawTexture(new Rect(sw/2 - 200*sr*unittex.Length/2+200*sr*i+0*sr-lerpeff[4]*10*sr , sh/2-300*sr - lerpeff[1]*100 - lerpeff[4]*10*sr , 200*sr+lerpeff[4]*20*sr , 200*sr+lerpeff[4]*20*sr), unittex[i]);

		if(GUI.Button(new Rect(sw/2 - 200*sr*unittex.Length/2+200*sr*i+0*sr-lerpeff[4]*10*sr , sh/2-300*sr - lerpeff[1]*100 - lerpeff[4]*10*sr , 200*sr+lerpeff[4]*20*sr , 200*sr+lerpeff[4]*20*sr)," ",style[4]))
		{
			if(enabledunit[i]==0){
				enabledunit[i] = 1;
				StartCoroutine(Lerp(4));
			}else{
				enabledunit[i] = 0;
				StartCoroutine(Lerp(4));
			}
		}
		// This overlay fades with lerpeff[2], the flash that starts when Multiplayer is pressed
		// with no unit chosen.
		GUI.color = new Color(1,1,0.8f,lerpeff[2]);
		GUI.DrawTexture(new Rect(sw/2 - 200*sr*unittex.Length/2+200*sr*i+0*sr , sh/2-300*sr - lerpeff[1]*100, 200*sr , 200*sr), unittex[i]);
	}
	GUI.color = Color.white;

	// Object tiles follow the same scheme at half size, in a row above the units.
	for(i=0;i<objtex.Length;i++)
	{
		if(enabledobj[i]==1)GUI.color = new Color(1,1,0.9f,1);else GUI.color = Color.white;
		GUI.DrawTexture(new Rect(sw/2 - 100*sr*objtex.Length/2+100*sr*i+0*sr-lerpeff[4]*10*sr , sh/2-500*sr - lerpeff[1]*50 - lerpeff[4]*10*sr , 100*sr+lerpeff[4]*20*sr , 100*sr+lerpeff[4]*20*sr), objtex[i]);

		if(GUI.Button(new Rect(sw/2 - 100*sr*objtex.Length/2+100*sr*i+0*sr-lerpeff[4]*10*sr , sh/2-500*sr - lerpeff[1]*50 - lerpeff[4]*10*sr , 100*sr+lerpeff[4]*20*sr , 100*sr+lerpeff[4]*20*sr)," ",style[4]))
		{
			if(enabledobj[i]==0){
				enabledobj[i] = 1;
				StartCoroutine(Lerp(4));
			}else{
				enabledobj[i] = 0;
				StartCoroutine(Lerp(4));
			}
		}
		GUI.color = new Color(1,1,0.8f,lerpeff[2]);
		GUI.DrawTexture(new Rect(sw/2 - 100*sr*objtex.Length/2+100*sr*i+0*sr , sh/2-500*sr - lerpeff[1]*50, 100*sr , 100*sr), objtex[i]);
	}
	GUI.color = Color.white;
}

public int checkunitno()
{
	int i;

	// Returns 1 as soon as any unit tile is chosen, else 0.
	for(i=0;i<unittex.Length;i++)if(enabledunit[i]==1)return(1);
	return(0);
}

public void Getteamcolor()
{
	// Team 1 is redrawn until it differs from team 0, so tcolor needs at least two entries for
	// this loop to end.
	teamcolor[0] = Random.Range(0,tcolor.Length);
	for(;;)
	{
		teamcolor[1] = Random.Range(0,tcolor.Length);
		if(teamcolor[1] != teamcolor[0])return;
	}
}

public int GetUnitno(int id){
	return(unitno[id]);
}
}
