/*
 * Drives a Facebook leaderboard screen through flags that async callbacks set and Update reads
 * every frame. Start initializes the manager and chooses between logging in and fetching scores.
 * Update then calls LoginOnFacebook, CallLeaderboard or PostScore in that order of priority.
 * CallLeaderboard merges actualScore into the player's own entry, flags a post when the local
 * score is higher, and starts LoadEntries, which rebuilds one prefab row per entry under
 * ScrollViewContainer. Each failure callback shows ErrorContainer and stores the reason. While
 * ErrorFlag stays set, Update copies that reason into TextErrorObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using UnityEngine.UI;

public class ScoreWallControl : MonoBehaviour {
	[HideInInspector]
	public string FacebookError = string.Empty;
	public int actualScore = 0;

	public GameObject ScrollViewContainer;
	public GameObject ErrorContainer;
	public GameObject WaitContainer;
	public GameObject TextErrorObject;

	bool ErrorFlag = false;

	/// <summary>
	/// These flags are shared between the callbacks and Update. currentLogon stops Update from
	/// starting a second login while one is pending, and CallScoreProgress does the same for score
	/// requests.
	/// </summary>
	private bool userLogged = false;
	private bool currentLogon = false;
	private bool doLogin = false;
	private bool LogonError = false;
	private bool doCallScores = false;
	private bool CallScoreProgress = false;
	private bool PostNewScore = false;

	private List<LeaderboardEntry> mLeaderboard;

	private GameObject instantiatedEntry;
	private int entrycount = 0;

	public GameObject prefabEntry;

	static Callback<string> gw;

	// Use this for initialization
	void Start () {

		FacebookManager fbMgr = FacebookManager.Instance;
		// Initialization is requested once, and its callback picks the next step. The LoggedIn
		// check below covers a manager that was already initialized and logged in.
		if (!fbMgr.InitCalled) {
			fbMgr.Initialize( ()=>{
				if(fbMgr.LoggedIn) {
					doLogin = false;
					doCallScores = true;
				}
				else
				{
					doLogin = true;
					doCallScores = false;
				}
			});
		}

		if (FacebookManager.Instance.LoggedIn)
		{
			userLogged = true;
			doLogin = false;
			doCallScores = true;
		}


		WaitContainer.SetActive (true);
	
	}

	public void LoginOnFacebook()
	{
		currentLogon = true;
		FacebookManager.Instance.Login ("public_profile,user_friends,publish_actions",()=>{
			if (FacebookManager.Instance.LoggedIn)
			{
				userLogged = true;
				doCallScores = true;
				doLogin = false;
				LogonError = false;
			}
		}, (string reason) =>
		    {
				currentLogon = false;
				LogonError = true;

				WaitContainer.SetActive (false);
				ErrorContainer.SetActive (true);
				FacebookError = reason;
				ErrorFlag = true;
		    });
	}

	public void InviteFriends()
	{
		if (FacebookManager.Instance.LoggedIn) 
		{				
			FacebookManager.Instance.SendInvitations("Try to chase me down now! Download free!","Select friends to invite.");

		}
		
	}

	public void PostScore()
	{
		if (FacebookManager.Instance.LoggedIn) 
		{				
			WaitContainer.SetActive (true);
			// Cleared before the request so Update does not post again on every frame. On success
			// doCallScores fetches the board again. On failure the error is shown and the user is
			// logged out.
			PostNewScore = false;

			FacebookManager.Instance.PostScore(actualScore, 	()=>{
				doCallScores = true;	
			},

				(string reason) =>
				{
					PostNewScore = false;

					WaitContainer.SetActive (false);
					ErrorContainer.SetActive (true);
					FacebookError = reason;
					ErrorFlag = true;

					FacebookManager.Instance.Logout();
				}
			);
						
		}
	}

	void CallLeaderboard()
	{
		if (FacebookManager.Instance.LoggedIn) 
		{		
			WaitContainer.SetActive (true);
			doCallScores = false;
			CallScoreProgress = true;

			FacebookManager.Instance.RequestScores(
				(List<LeaderboardEntry> leaderboard) => 
				{
					foreach(LeaderboardEntry lb in leaderboard)
					{	
						// entrycount is a field and keeps counting across requests. On the first
						// request the entries get 0, 1, 2 and so on.
						lb.RankLoc = entrycount;
						entrycount++;

						// The player's entry is matched by user ID, or by the id "ME" after
						// trimming and upper-casing. If its score is lower than actualScore, the
						// entry takes the local score and PostNewScore is set; otherwise the local
						// score takes the server value. With a server score of 120 and a local
						// score of 150, the board shows 150 and posts it.
						if((lb.Id == FacebookManager.Instance.UserID || lb.Id.ToUpper().Trim() == "ME"))
						{

							if (lb.Score < actualScore)
							{
								lb.Score = actualScore;
								PostNewScore = true;
							}
							else
							{
								actualScore = lb.Score;
							}
						}
					}

					mLeaderboard = leaderboard;


					foreach(LeaderboardEntry lb in mLeaderboard)
					{				
						
						// Each picture callback writes to the entry captured here.
						LeaderboardEntry lbEntry = lb;
						
						// Pictures arrive asynchronously and failures are ignored. Each picture
						// that arrives builds the rows again, so it shows.
						FacebookManager.Instance.RequestPicture(lb.Id, 64, 64, false, (Texture2D texture) => {
							lbEntry.Picture = texture;
							StartCoroutine("LoadEntries");
						},
							(string reason) =>
						                  {
							
						});
					}
					
					// Rows are built at once without pictures, so the board shows before any
					// picture arrives.
					StartCoroutine("LoadEntries");

					CallScoreProgress = false;


				}, 
				(string reason) => 
				{					
					WaitContainer.SetActive (false);
					ErrorContainer.SetActive (true);

					// doCallScores is set again on failure, so Update retries the request on the
					// next frame.
					doCallScores = true;
					CallScoreProgress = false;
					FacebookError = reason;
					ErrorFlag = true;


				}	
				);
			
				
		}
	}

	IEnumerator LoadEntries()
	{		
				
		yield return new WaitForSeconds (0.01f);
	
		// With no leaderboard yet, the coroutine starts itself again, repeating the short wait
		// until mLeaderboard is set.
		if (mLeaderboard != null)
		{
			int rank=0;
			WaitContainer.SetActive (false);

			// Old rows are detached and destroyed immediately, so childCount drops on each pass
			// and the loop ends. Rebuilding after each picture therefore never stacks duplicate
			// rows.
			while (ScrollViewContainer.transform.childCount > 0)
			{
				GameObject objRemove = ScrollViewContainer.transform.GetChild(0).gameObject;
				objRemove.transform.parent =null;
				DestroyImmediate(objRemove);
			}
			
			foreach(LeaderboardEntry entry in mLeaderboard)
			{				
				rank++;				
			
				instantiatedEntry = Instantiate(prefabEntry, transform.position, transform.rotation)as GameObject;
				instantiatedEntry.transform.SetParent(ScrollViewContainer.transform,false);						
																
				Text[] EntryText = instantiatedEntry.GetComponentsInChildren<Text>();
				Image imgs = instantiatedEntry.GetComponentInChildren<Image>();

				// The first Image found in the row is used. The lookup by name is reached only
				// when no Image was found.
				if(imgs == null && instantiatedEntry.transform.FindChild("Image_ProfilePicture"))
				{
					imgs = instantiatedEntry.transform.FindChild("Image_ProfilePicture").GetComponent<Image>();
				}

				if(imgs != null && entry.Picture != null)
				{
					imgs.sprite = Sprite.Create(entry.Picture, new Rect(0, 0, entry.Picture.width, entry.Picture.height),new Vector2(0.5f,0.5f));
				}

				// Text components are filled in hierarchy order: rank counted from 1, name, score.
				// A row with fewer Texts skips the rest.
				if(EntryText.Length > 0)
				{
					EntryText[0].text = string.Empty +  rank.ToString();
				}

				if(EntryText.Length > 1)
				{
					EntryText[1].text = string.Empty + entry.Name;
				}

				if(EntryText.Length > 2)
				{
					EntryText[2].text = string.Empty +  entry.Score.ToString();
				}

				instantiatedEntry.name = "Entry"+rank;
			}
			
		}
		else
		{
			StartCoroutine("LoadEntries");
		}
	}
	// Update is called once per frame
	void Update () 
	{
		// Only one of login, score fetch or score post starts per frame, in that priority.
		if (!userLogged && !currentLogon && doLogin) 
		{
			LoginOnFacebook();
		}
		else if(doCallScores)
		{
			if (!CallScoreProgress) {
				CallLeaderboard ();
			}
		}
		else if(PostNewScore)
		{
			PostScore();
		}

		if (ErrorFlag) 
		{
			TextErrorObject.GetComponent<Text>().text = FacebookError;	
		}
	}
}
