/*
 * Client for a remote game-session server, kept as one Unity singleton: public calls check
 * preconditions, wrap their payload in a pooled ApiRequest and either queue it or send it at once.
 * Queued requests run strictly one at a time. m_activeRequest holds the one in flight, and the
 * request classes report back through HandleValidResponse, HandleFatalError and
 * HandleRecoverableError. These route the result to an internal handler and then to the caller's
 * callback before moving on to the next queued request. A non-null m_loginData marks a live
 * session, which Update watches for inactivity, and Awake must run first because it picks the
 * request type and can make the whole component inert.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MelraZo.DataArcadeSDK.Internal;
using LitJson;

namespace MelraZo.DataArcadeSDK
{
	public class DataArcade : Singleton<DataArcade>
	{
		[System.Serializable]
		public class InactivityWarningEvent : UnityEngine.Events.UnityEvent { }
		[System.Serializable]
		public class SessionAbortedEvent : UnityEngine.Events.UnityEvent { }

		/// <summary>
		/// Negative values are raised only on the client. Zero and above are compared directly with
		/// the server's error_code, so their numbers must stay in step with the server.
		/// HandleValidResponse sorts the server codes into a fatal group and a recoverable group.
		/// </summary>
		public enum ErrorCodes : int
		{
			//These error codes are local to the client - they do not match server error codes
			ConnectionTimedOut      = -2,
			RequestTimedOut         = -1,

			//These error codes map to server-side errors, indicated by the 'error_code' value returned by the server
			None                    = 0,    //No error
			ConnectivityError       = 1,    //Unable to connect to Data Arcade server
			ApiKeyMissing           = 2,    //API Key missing from request header
			MissingRequiredParameter= 3,    //A required parameter that usually comes from the device or the login response was missing
			InvalidLogin            = 4,    //Username or password is invalid
			NotRegisteredForGame    = 5,    //Participant is not currently registered to use the game
			LoginFailed             = 6,    //An unknown error occurred during login
			SessionNotFound         = 7,    //Session not found in the cache, participant needs to log in again
			SessionExpired          = 8,    //Session has expired due to inactivity, participant needs to log in again
			UnsupportedPlatform     = 9,    //Platform identifier found in game_version entry does not correspond to an entry in database
			NoLogDatabase           = 10,   //No log database was found for the game during commit
			LogFailed               = 11,   //Log commit failed                                                 
			DeviceDataFailed        = 12,   //Device data commit failed                                         
			PreAssessmentIncomplete = 13,	//One or more required pre-assessments are incomplete
			PostAssessmentIncomplete= 14,	//One or more required post-assessments are incomplete
		}

		/// <summary>
		/// Combined as bit flags and tested with masks in AssertPrecondition, so the values must
		/// stay powers of two. Login asks only for RequestQueueEmpty; every other public call asks
		/// for LoggedIn.
		/// </summary>
		[Flags]
		private enum Preconditions
		{
			None         = 0,
			LoggedIn     = 1,
			RequestQueueEmpty = 2,
		}

		/// <summary>
		/// Bit flags copied onto each ApiRequest by SendAPIRequest; for example ResendOnFailure |
		/// FireAndForget is 3 and both mask tests pass. FireAndForget requests skip the queue, and
		/// ResendOnFailure requests go back to its head after a recoverable error while logged in.
		/// </summary>
		[Flags]
		private enum RequestFlags
		{
			None            = 0,
			ResendOnFailure = 1,
			FireAndForget   = 2,
		}

		/// <summary>
		/// Endpoint names handed to ApiRequest. The HTTP method chosen by each call selects the
		/// operation, so one endpoint serves create, read, touch and delete.
		/// </summary>
		internal const string API_Session    = "sessions";
		internal const string API_GameData   = "game_data";
		internal const string API_GameTeamData = "game_team_data";
		internal const string API_Logging    = "game_log";
		internal const string API_LSLData    = "lsl_data";

		/// <summary>
		/// PlayerPrefs keys. The username and password are written only when the server is not
		/// stubbed; the universal id is always written.
		/// </summary>
		private const string PP_LastUsername = "DA_LastUsername";
		private const string PP_LastPassword = "DA_LastPassword";
		private const string PP_UniversalId  = "DA_UniversalId";

		private const string ConnectionError = "Communication with Data Arcade has been interrupted. Please check your internet connection and try again.";
		private const string LostSessionError = "You have been logged out because of a period of inactivity or because you logged in on another device.";

		/// <summary>
		/// Stubbed mode swaps in StubbedApiRequest, skips the inactivity checks in Update and needs
		/// m_loginStubAsset, or Awake deactivates the component.
		/// </summary>
		[SerializeField]
		private bool m_stubbedServer;
		[SerializeField]
		private TextAsset m_loginStubAsset;
		/// <summary>
		/// Index into m_servers. Server throws if it is out of range, and Awake turns that
		/// exception into an inactive component.
		/// </summary>
		[SerializeField]
		private int m_activeServer;
		[SerializeField]
		private Server[] m_servers;
		/// <summary>
		/// Seconds before expiry at which Update fires onInactivityWarning.
		/// </summary>
		[SerializeField]
		private int m_inactivityWarningSecondsLeft = 60;
		[SerializeField]
		private UIErrorPanel m_errorPanel;
		[SerializeField]
		private UILoginPanel m_loginPanel;
		[SerializeField]
		private UILogoutPanel m_logoutPanel;

		/// <summary>
		/// Set only in Awake. When true, AssertPrecondition fails every public call without
		/// invoking its failure callback.
		/// </summary>
		private bool m_inactive;
		/// <summary>
		/// Concrete ApiRequest subclass created through Activator when the pool has nothing to hand
		/// out.
		/// </summary>
		private Type m_apiRequestType;
		/// <summary>
		/// Written only by ResetInteractionTimer; until then it holds DateTime's default value.
		/// </summary>
		private DateTime m_lastInteractionTime;
		private bool m_inactivityWarningShown;
		/// <summary>
		/// Unix timestamp refreshed once per frame by UpdateFrameTimestamp, so every log entry
		/// built in the same frame carries the same time.
		/// </summary>
		private double m_frameTimestamp;
		private string m_lastUsername = string.Empty;
		private string m_lastPassword = string.Empty;
		/// <summary>
		/// Non-null exactly while a session is live. LoggedIn, ApiKey, InactivityLimit and the
		/// logging calls all read it.
		/// </summary>
		private LoginResponse m_loginData;
		private User m_user;
		/// <summary>
		/// Requests come back here after they complete, fail fatally or are cleared.
		/// </summary>
		private Pool<ApiRequest> m_requestPool = new Pool<ApiRequest>(10);
		/// <summary>
		/// Waiting requests in send order. Failed resendable requests are pushed back onto the
		/// front.
		/// </summary>
		private LinkedList<ApiRequest> m_queue = new LinkedList<ApiRequest>();
		/// <summary>
		/// The single request in flight. Response handlers read its callbacks, so it must stay set
		/// until those handlers have run.
		/// </summary>
		private ApiRequest m_activeRequest;
		/// <summary>
		/// JSON body used in stubbed mode, replaced by the asset text in LoadServerStubs.
		/// </summary>
		private string m_loginStub = "{}";

		public InactivityWarningEvent onInactivityWarning = new InactivityWarningEvent();
		public SessionAbortedEvent onSessionAborted = new SessionAbortedEvent();

		/// <summary>
		/// Player-facing text keyed by code. HandleFatalError, Update and the code-based
		/// HandleRecoverableError index it directly, so every code they can receive needs an entry
		/// here.
		/// </summary>
		public Dictionary<ErrorCodes, string> ErrorMessages = new Dictionary<ErrorCodes, string>
		{
			{ ErrorCodes.ConnectionTimedOut,        "Communications with Data Arcade are taking too long.\nPlease check your internet connection." },
			{ ErrorCodes.RequestTimedOut,           "Communications with Data Arcade are taking too long.\nPlease check your internet connection." },
			{ ErrorCodes.ConnectivityError,         "Unable to connect to the Data Arcade server.\nPlease check your internet connection." },
			{ ErrorCodes.ApiKeyMissing,             "An unexpected error has occurred." },
			{ ErrorCodes.MissingRequiredParameter,  "An unexpected error has occurred."},
			{ ErrorCodes.LoginFailed,               "An unexpected error has occurred." },
			{ ErrorCodes.LogFailed,                 "An unexpected error has occurred." },
			{ ErrorCodes.DeviceDataFailed,          "An unexpected error has occurred." },
			{ ErrorCodes.UnsupportedPlatform,       "The game is incorrectly configured for Data Arcade." },
			{ ErrorCodes.NoLogDatabase,             "The game is incorrectly configured for Data Arcade." },
			{ ErrorCodes.SessionNotFound,           "No session could be found. Please log in." },
			{ ErrorCodes.SessionExpired,            "Your session has expired. Please log in again." },
			{ ErrorCodes.InvalidLogin,              "Invalid login." },
			{ ErrorCodes.NotRegisteredForGame,      "Your account is not registered for this game." },
			{ ErrorCodes.PreAssessmentIncomplete,   "You need to complete the pre-assessment before you can play." },
			{ ErrorCodes.PostAssessmentIncomplete,  "You need to complete the post-assessment before you can play." },
		};

		internal int PlatformId = 3; //Unity

		//------------------------------------------------------------------------

		#region Properties

		public bool StubbedServer
		{
			get { return m_stubbedServer; }
			set { m_stubbedServer = value; }
		}
		public int ActiveServer
		{
			get { return m_activeServer; }
			set { m_activeServer = value; }
		}
		public bool Inactive
		{
			get { return m_inactive; }
		}
		public double FrameTimestamp
		{
			get { return m_frameTimestamp; }
		}
		internal string ApiKey
		{
			get { return m_loginData.api_key; }
		}
		internal string LoginStub
		{
			get { return m_loginStub; }
		}

		//---------- User-visible properties

		public bool LoggedIn
		{
			get { return m_loginData != null; }
		}
		public User User
		{
			get { return m_user; }
		}
		public UIErrorPanel ErrorPanel
		{
			get { return m_errorPanel; }
		}
		public UILoginPanel LoginPanel
		{
			get { return m_loginPanel; }
		}
		public UILogoutPanel LogoutPanel
		{
			get { return m_logoutPanel; }
		}
		public Server Server
		{
			// Any out-of-range index throws, which Awake catches to mark the component inactive.
			get { if(m_activeServer < 0 || m_activeServer >= m_servers.Length) throw new System.Exception("Invalid server"); return m_servers[m_activeServer]; }
		}
		public string LastUsername
		{
			get { return m_lastUsername; }
			// Kept in memory always, but persisted only against a real server, so stubbed runs
			// leave the saved values untouched.
			set { m_lastUsername = value; if(!m_stubbedServer) PlayerPrefs.SetString(PP_LastUsername, value); }
		}
		public string LastPassword
		{
			get { return m_lastPassword; }
			set { m_lastPassword = value; if(!m_stubbedServer) PlayerPrefs.SetString(PP_LastPassword, value); }
		}
		public double InactivityLimit
		{
			// inactivity_limit is in minutes: a value of 15 gives 900 seconds. A value of 0, or
			// having no session, disables the timeout checks in Update.
			get { return (m_loginData != null) ? m_loginData.inactivity_limit * 60 : 0; }
		}
		public double InactiveSecondsElapsed
		{
			get { return (DateTime.UtcNow - m_lastInteractionTime).TotalSeconds; }
		}
		public double InactiveSecondsRemaining
		{
			// Goes negative once the limit has passed; for example a limit of 900 with 950 seconds
			// elapsed gives -50.
			get { return InactivityLimit - InactiveSecondsElapsed; }
		}

		//-------------------- Private properties

		private string UniversalId
		{
			// Returns null when nothing was ever stored. Login sends the id only when it is
			// non-empty.
			get { return PlayerPrefs.GetString(PP_UniversalId, null); }
			set { PlayerPrefs.SetString(PP_UniversalId, value); }
		}

		#endregion

		//------------------------------------------------------------------------

		#region Loading

		public override void Awake()
		{
			base.Awake();

			//Setup JsonMapper to coerce boolean values like "0", "1" and 1 to true and false
			JsonMapper.RegisterImporter<int, bool>(value => Convert.ToBoolean(value));
			// Strings go through Convert.ToInt32 first, so "0" maps to false, "1" and other
			// non-zero digits map to true, and non-numeric text throws. These importers affect
			// LitJson's JsonMapper only, not the JsonUtility calls in this class.
			JsonMapper.RegisterImporter<string, bool>(value => Convert.ToBoolean(Convert.ToInt32(value)));

			//Default
			m_apiRequestType = typeof(ServerApiRequest);

			//Check configuration validity
			if(!gameObject.activeInHierarchy || !enabled)
			{
				// A disabled or inactive object leaves the SDK inert instead of failing later on a
				// request.
				m_inactive = true;
			}
			else
			{
				// Any exception during the check, such as Server's invalid-index exception or a
				// null server array, disables the component.
				try
				{
					if(m_stubbedServer)
					{
						//Use a stubbed request type when communicating with the server stubs
						m_apiRequestType = typeof(StubbedApiRequest);

						if(m_loginStubAsset != null)
							LoadServerStubs();
						else
						{
							LogError("Stubbed server requires a login stub to be provided");
							m_inactive = true;
						}
					}
					else
					{
						var activeServer = Server;
						// A real server needs a positive GameId, a URL and a game version; missing
						// any one of them deactivates the SDK.
						m_inactive = activeServer.GameId <= 0 || string.IsNullOrEmpty(activeServer.Url) || string.IsNullOrEmpty(activeServer.GameVersion);
						if(!m_inactive)
						{
							LogF("Using server \"{0}\"", activeServer.Name);
						}
					}
				}
				catch
				{
					m_inactive = true;
				}
				
				if(m_inactive)
					LogError("Deactivated due to an invalid configuration");
			}

			//Local setup
			if(!m_inactive)
			{
				//Get last username and password for autologin - also available during an active session
				m_lastUsername = PlayerPrefs.GetString(PP_LastUsername, string.Empty);
				m_lastPassword = PlayerPrefs.GetString(PP_LastPassword, string.Empty);

				// The timestamp coroutine starts only when the SDK is active. Otherwise
				// m_frameTimestamp stays 0.
				StartCoroutine(UpdateFrameTimestamp());
			}

			//Ensure UI panels are initially active so components will initialise correctly -
			//they will auto-hide themselves in their Awake event
			if(m_errorPanel != null) m_errorPanel.gameObject.SetActive(true);
			if(m_loginPanel != null) m_loginPanel.gameObject.SetActive(true);
			if(m_logoutPanel != null) m_logoutPanel.gameObject.SetActive(true);

			//Make sure we're starting from a good place
			HideAllIngameUI();
		}

		/// <summary>
		/// Endless coroutine that yields once per frame. It stops only when the object's coroutines
		/// are stopped.
		/// </summary>
		private IEnumerator UpdateFrameTimestamp()
		{
			while(true)
			{
				m_frameTimestamp = HiResDateTime.UnixTimestamp;
				yield return null;
			}
		}

		/// <summary>
		/// Copies the stub text, which is then exposed through LoginStub. With no asset the default
		/// "{}" stays in place.
		/// </summary>
		private void LoadServerStubs()
		{
			//Login session data is in m_loginStubAsset
			if(m_loginStubAsset != null)
				m_loginStub = m_loginStubAsset.text;
		}

		#endregion

		#region Session Management

		//Login to the Data Arcade server using a username and password. Note that if autologin is enabled
		//after a successful login this method will not be invoked
		public void Login(string username, string password, Action<string> onSuccess = null, Action<string> onFailure = null)
		{
			// Login needs an empty queue but does not need an existing session. A login made while
			// requests are pending fails through onFailure with a message.
			if(!AssertPrecondition(onFailure, Preconditions.RequestQueueEmpty))
				return;

			LogF("Login: {0}", username);

			// Stored before the request is sent; OnLoginFailure clears the password again if the
			// server rejects it.
			LastUsername = username;
			LastPassword = password;

			var loginRequest = new LoginRequest { username = username, password = password };
			if(!string.IsNullOrEmpty(UniversalId))
				loginRequest.universal_id = UniversalId;

			// OnLoginSuccess and OnLoginFailure run first and then forward to onSuccess and
			// onFailure through the active request, so the caller's callbacks fire after the
			// session state is set.
			SendAPIRequest(API_Session, HTTPMethods.Post, RequestFlags.None, loginRequest, OnLoginSuccess, OnLoginFailure, onSuccess, onFailure);
		}

		private void OnLoginSuccess(string jsonData)
		{
			// JsonUtility fills LoginResponse. The resulting non-null m_loginData is what makes
			// LoggedIn true.
			m_loginData = JsonUtility.FromJson<LoginResponse>(jsonData);
			m_user = new User(m_loginData);

			// Saved to PlayerPrefs so the next Login can send it back.
			UniversalId = m_loginData.universal_id;

			// Read after m_user is built. A null team shows an empty team name.
			Team team = User.Team;
			if(m_logoutPanel != null)
			{
				m_logoutPanel.SetUsername(m_loginData.username, (team != null) ? team.name : string.Empty);
				m_logoutPanel.Show();
			}

			// Must run while the login request is still m_activeRequest, since the client callback
			// is read from there.
			NotifyClientSuccess();

			//Tell the LSL layer the player has logged in
			if(Singleton<LabStreamingLayer>.HasInstance)
				Singleton<LabStreamingLayer>.Instance.BeginSession();
		}
		
		private void OnLoginFailure(string message)
		{
			LogErrorF("Login failure: {0}", message);
			// Overwrites the stored password with an empty string, so a rejected password is not
			// kept in PlayerPrefs.
			LastPassword = string.Empty;
			NotifyClientFailure(message);
		}

		//Log out of Data Arcade - the session is terminated immediately
		public void Logout(Action<string> onSuccess = null, Action<string> onFailure = null)
		{
			// Logout is queued behind any pending request and carries ResendOnFailure, so a
			// recoverable error puts it back at the head of the queue.
			if(!AssertPrecondition(onFailure, Preconditions.LoggedIn))
				return;

			Log("Logout");

			// The saved password is wiped before the server answers, so it stays cleared even if
			// the logout fails.
			LastPassword = string.Empty;

			SendAPIRequest(API_Session, HTTPMethods.Delete, RequestFlags.ResendOnFailure, (string)null, OnLogoutSuccess, OnLogoutFailure, onSuccess, onFailure);
		}

		private void OnLogoutSuccess(string jsonData)
		{
			// Session state is dropped before the client hears of success. The queue is cleared
			// last, so NotifyClientSuccess can still find the active request.
			ResetSessionData();
			HideAllIngameUI();

			NotifyClientSuccess();
			ClearRequestQueue();
		}

		private void OnLogoutFailure(string message)
		{
			LogErrorF("Logout failure: {0}", message);
			NotifyClientFailure(message);
		}

		//Refresh the inactivity timer. Every time a user actively interacts with the game UI the 
		//game should call this method to keep the session active. Only sessions with a stated inactivity
		//limit > 0 create timeouts due to inactivity
		public void TouchSession(Action<string> onSuccess = null, Action<string> onFailure = null)
		{
			if(!AssertPrecondition(onFailure, Preconditions.LoggedIn))
				return;

			Log("TouchSession");

			// The cast only fixes the type argument T for the generic call.
			SendAPIRequest(API_Session, HTTPMethods.Patch, RequestFlags.ResendOnFailure, (string)null, OnTouchSessionSuccess, OnTouchSessionFailure, onSuccess, onFailure);
		}

		private void OnTouchSessionSuccess(string jsonData)
		{
			NotifyClientSuccess();
		}

		private void OnTouchSessionFailure(string message)
		{
			LogErrorF("TouchSession failure: {0}", message);
			NotifyClientFailure(message);
		}

		#endregion

		#region Game Data

		//Retrieve the latest game data for a logged-in user.
		public void GetGameData(Action<string> onSuccess = null, Action<string> onFailure = null)
		{
			if(!AssertPrecondition(onFailure, Preconditions.LoggedIn))
				return;

			Log("GetGameData");

			// The response wraps the stored data; only its data field reaches the caller.
			SendAPIRequest<string>(API_GameData, HTTPMethods.Get, RequestFlags.ResendOnFailure, null, jsonData => {
				GetDataResponse result = JsonUtility.FromJson<GetDataResponse>(jsonData);
				NotifyClientSuccess(result.data);
			}, OnGetGameDataFailure, onSuccess, onFailure);
		}

		private void OnGetGameDataFailure(string message)
		{
			LogErrorF("GetGameData failure: {0}", message);
			NotifyClientFailure(message);
		}

		//Save game data. The data structure can be anything so long as it's
		//formatted as a string and can be stored in the server's sessions table
		public void SetGameData(string json, Action<string> onSuccess = null, Action<string> onFailure = null)
		{
			if(!AssertPrecondition(onFailure, Preconditions.LoggedIn))
				return;

			Log("SetGameData");

			// With no internal success handler, HandleValidResponse passes the raw response JSON
			// straight to onSuccess.
			SendAPIRequest(API_GameData, HTTPMethods.Post, RequestFlags.ResendOnFailure, json, null, OnSetGameDataFailure, onSuccess, onFailure);
		}

		private void OnSetGameDataFailure(string message)
		{
			LogErrorF("SetGameData failure: {0}", message);
			NotifyClientFailure(message);
		}

		//Explicitly delete the currently-stored game data
		public void DeleteGameData(Action<string> onSuccess = null, Action<string> onFailure = null)
		{
			if(!AssertPrecondition(onFailure, Preconditions.LoggedIn))
				return;

			Log("DeleteGameData");

			SendAPIRequest<string>(API_GameData, HTTPMethods.Delete, RequestFlags.ResendOnFailure, null, null, OnDeleteGameDataFailure, onSuccess, onFailure);
		}

		private void OnDeleteGameDataFailure(string message)
		{
			LogErrorF("DeleteGameData failure: {0}", message);
			NotifyClientFailure(message);
		}

		//Retrieve the latest game data for a team. teamId == -1 retrieves data for the currenly logged in user's team
		public void GetGameTeamData(int teamId, Action<string> onSuccess = null, Action<string> onFailure = null)
		{
			if(!AssertPrecondition(onFailure, Preconditions.LoggedIn))
				return;

			Log("GetGameTeamData");

			// A team_id of -1 selects the caller's own team. SendAPIRequest turns the request
			// object into JSON with JsonUtility.
			var request = new GetGameTeamDataRequest { team_id = teamId };
			SendAPIRequest(API_GameTeamData, HTTPMethods.Get, RequestFlags.ResendOnFailure, request, jsonData => {
				GetDataResponse result = JsonUtility.FromJson<GetDataResponse>(jsonData);
				NotifyClientSuccess(result.data);
			}, OnGetGameTeamDataFailure, onSuccess, onFailure);
		}

		private void OnGetGameTeamDataFailure(string message)
		{
			LogErrorF("GetGameTeamData failure: {0}", message);
			NotifyClientFailure(message);
		}

		//Save team game data. 
		public void SetGameTeamData(string json, Action<string> onSuccess = null, Action<string> onFailure = null)
		{
			if(!AssertPrecondition(onFailure, Preconditions.LoggedIn))
				return;

			Log("SetGameTeamData");

			SendAPIRequest(API_GameTeamData, HTTPMethods.Post, RequestFlags.ResendOnFailure, json, null, OnSetGameTeamDataFailure, onSuccess, onFailure);
		}

		private void OnSetGameTeamDataFailure(string message)
		{
			LogErrorF("SetGameTeamData failure: {0}", message);
			NotifyClientFailure(message);
		}

		//Explicitly delete the currently-stored team 'game' data
		public void DeleteGameTeamData(Action<string> onSuccess = null, Action<string> onFailure = null)
		{
			if(!AssertPrecondition(onFailure, Preconditions.LoggedIn))
				return;

			Log("DeleteGameTeamData");

			SendAPIRequest<string>(API_GameTeamData, HTTPMethods.Delete, RequestFlags.ResendOnFailure, null, null, OnDeleteGameTeamDataFailure, onSuccess, onFailure);
		}

		private void OnDeleteGameTeamDataFailure(string message)
		{
			LogErrorF("DeleteGameTeamData failure: {0}", message);
			NotifyClientFailure(message);
		}

		#endregion

		#region Logging

		//Log game data to the server's log database. The data is tagged with the session id
		//of the currently logged-in user
		public void LogData(ILogData gameData, Action<string> onSuccess = null, Action<string> onFailure = null)
		{
			if(!AssertPrecondition(onFailure, Preconditions.LoggedIn))
				return;

			//Check PM flag to see if logging has been turned off for this participant
			if(m_loginData.disable_logging)
				return;

			// The entry is stamped with the shared per-frame timestamp at build time, not at send
			// time.
			string json = gameData.ToString(m_frameTimestamp);
			// With no internal handlers, success and failure go straight to the caller's callbacks
			// through HandleValidResponse and HandleRecoverableError.
			SendAPIRequest(API_Logging, HTTPMethods.Post, RequestFlags.ResendOnFailure, json, null, null, onSuccess, onFailure);
		}

		//Log device data to the workspace's device database. Device data is tagged with the session id
		//of the currently logged-in user. Device logging is not expected to be active on all workspaces.
		public void LogLSLData(ILogData deviceData, Action<string> onSuccess = null, Action<string> onFailure = null)
		{
			if(!AssertPrecondition(onFailure, Preconditions.LoggedIn))
				return;

			//Check PM flag to see if logging has been turned off for this participant
			if(m_loginData.disable_logging)
				return;

			string json = deviceData.ToString(m_frameTimestamp);
			// FireAndForget sends at once without joining the queue, so device data never waits
			// behind queued requests or holds them up.
			SendAPIRequest(API_LSLData, HTTPMethods.Post, RequestFlags.FireAndForget, json, null, null, onSuccess, onFailure);
		}

		#endregion

		//------------------------------------------------------------------------

		void Update()
		{
			//Check for session inactivity
			if(m_loginData != null && m_stubbedServer == false && InactivityLimit > 0)
			{
				// Worked case: with a 900 second limit and the default 60 second warning, 850 idle
				// seconds leave 50 and fire the warning once. At 900 seconds or more, the expiry
				// panel is shown or the session is aborted.
				double remaining = InactiveSecondsRemaining;
				if(remaining <= m_inactivityWarningSecondsLeft)
				{
					if(remaining <= 0)
					{
						// Without an error panel the session is aborted directly, which clears
						// m_loginData and so ends these checks.
						if(m_errorPanel != null)
							m_errorPanel.Show(UIErrorPanel.Style.Fatal, ErrorMessages[ErrorCodes.SessionExpired]);
						else
							AbortSession();
					}
					else if(!m_inactivityWarningShown)
					{
						onInactivityWarning.Invoke();
						// The flag stops repeat warnings until ResetInteractionTimer clears it.
						m_inactivityWarningShown = true;
					}
				}
			}
		}

		//------------------------------------------------------------------------

		private void ResetSessionData()
		{
			// Clearing m_loginData makes LoggedIn false and stops the inactivity checks in Update.
			m_loginData = null;
			m_user = null;

			if(m_errorPanel != null)
				m_errorPanel.ResetSessionData();
			if(m_loginPanel != null)
				m_loginPanel.ResetSessionData();
			if(m_logoutPanel != null)
				m_logoutPanel.ResetSessionData();
			
			//Make the LSL layer aware that the session has ended
			if(Singleton<LabStreamingLayer>.HasInstance)
				Singleton<LabStreamingLayer>.Instance.EndSession();
		}

		private void ClearRequestQueue()
		{
			// Drops the waiting requests without calling their callbacks; only the active one goes
			// back to the pool.
			m_queue.Clear();
			m_requestPool.Return(m_activeRequest);
			m_activeRequest = null;
		}

		private void HideAllIngameUI()
		{
			if(m_errorPanel != null) m_errorPanel.Hide();
			if(m_loginPanel != null) m_loginPanel.Hide();
			if(m_logoutPanel != null) m_logoutPanel.Hide();
			
			//Stop showing the LSL 'logging indicator' icon
			if(Singleton<LabStreamingLayer>.HasInstance)
				Singleton<LabStreamingLayer>.Instance.HideUI();
		}

		/// <summary>
		/// Does nothing when no request is active or the active request has no client callback;
		/// NotifyClientFailure behaves the same way.
		/// </summary>
		private void NotifyClientSuccess(string result="")
		{
			if(m_activeRequest != null && m_activeRequest.OnSuccessClient != null)
				m_activeRequest.OnSuccessClient(result);
		}

		private void NotifyClientFailure(string reason="")
		{
			if(m_activeRequest != null && m_activeRequest.OnFailureClient != null)
				m_activeRequest.OnFailureClient(reason);
		}

		/// <summary>
		/// Returns false with no message when the SDK is inactive. Otherwise the first unmet
		/// condition is reported through onFailure.
		/// </summary>
		private bool AssertPrecondition(Action<string> onFailure = null, Preconditions preconditions = Preconditions.None)
		{
			// Wraps the failure callback so each check can report the failure and return false in
			// one expression.
			Func<string, bool> failed = message => {
				if(onFailure != null)
					onFailure(message);
				return false;
			};

			//Inactive components always fail without making any API calls to the server
			if(m_inactive)
				return false;
			
			//Confirm user is logged in, if required
			if((preconditions & Preconditions.LoggedIn) == Preconditions.LoggedIn && !LoggedIn)
				return failed("A recognised user must be logged in");
			
			//Confirm request queue is empty, if required
			if((preconditions & Preconditions.RequestQueueEmpty) == Preconditions.RequestQueueEmpty && m_queue.Count > 0)
				return failed("The request queue is not empty");
			
			return true;
		}

		private void SendAPIRequest<T>(string endpoint, HTTPMethods method, RequestFlags flags, T data, Action<string> onSuccess, Action<string> onFailure, Action<string> onSuccessClient, Action<string> onFailureClient)
		{
			// Strings are sent as given, so callers of SetGameData and LogData must already supply
			// JSON. Any other object is serialized with JsonUtility.
			string rawData = (data is string) ? data as string : JsonUtility.ToJson(data);
			// A pooled request is reused when one is available; otherwise a new instance of the
			// type chosen in Awake is created. The nine fields below are all overwritten, so none
			// of them keeps a value from an earlier use.
			ApiRequest request = m_requestPool.Take() ?? (ApiRequest)Activator.CreateInstance(m_apiRequestType);

			request.Endpoint = endpoint;
			request.Method = method;
			request.FireAndForget = (flags & RequestFlags.FireAndForget) == RequestFlags.FireAndForget;
			request.ResendOnFailure = (flags & RequestFlags.ResendOnFailure) == RequestFlags.ResendOnFailure;
			request.Data = rawData;
			request.OnSuccess = onSuccess;
			request.OnFailure = onFailure;
			request.OnSuccessClient = onSuccessClient;
			request.OnFailureClient = onFailureClient;

			if(request.FireAndForget)
			{
				//Process the request immediately, bypassing the queue
				request.Process();
			}
			else
			{
				//Queue the request for sequential processing & try to process it
				m_queue.AddLast(request);
				// Starts the request only if nothing else is in flight. Otherwise it waits until
				// ProcessNextQueuedRequest runs.
				ProcessRequestQueue();
			}
		}

		private void ProcessRequestQueue()
		{
			// Only one queued request is ever in flight. The next one starts when a handler clears
			// m_activeRequest and calls back in here.
			if(m_activeRequest == null && m_queue.Count > 0)
			{
				//Process the first active request and remove it from the queue
				m_activeRequest = m_queue.First.Value;
				m_queue.RemoveFirst();
				m_activeRequest.Process();
			}
		}
		
		//Note: this method must be exposed to make the server stubs work
		internal void HandleValidResponse(ResponseData responseData, string json)
		{
			//Parse error code. Fatal errors abort the request queue and terminate the session
			//A normal error message is handled the same as a network error - it can be retried
			if(responseData.error_code != ErrorCodes.None)
			{
				// The codes listed below are fatal; every other code is treated as recoverable.
				switch(responseData.error_code)
				{
					case ErrorCodes.ConnectivityError:
					case ErrorCodes.ApiKeyMissing:
					case ErrorCodes.MissingRequiredParameter:
					case ErrorCodes.LoginFailed:
					case ErrorCodes.SessionNotFound:
					case ErrorCodes.SessionExpired:
					case ErrorCodes.LogFailed:
						HandleFatalError(responseData);
						break;
					
						default:
						//Engage local error messages where present
						string message = responseData.error;
						// For these codes the local text in ErrorMessages replaces the server's
						// error string. All other codes pass the server's text through.
						switch(responseData.error_code)
						{
							//Always show errors to the user when these codes occur
							case ErrorCodes.InvalidLogin:
							case ErrorCodes.NotRegisteredForGame:
							case ErrorCodes.UnsupportedPlatform:
							case ErrorCodes.NoLogDatabase:
								case ErrorCodes.PreAssessmentIncomplete:
								case ErrorCodes.PostAssessmentIncomplete:
								message = ErrorMessages[responseData.error_code];
								break;
						}

						HandleRecoverableError(message);
						break;
				}
			}
			else
			{
				//Hide error panel in successful responses
				if(m_errorPanel != null && m_errorPanel.IsVisible())
					m_errorPanel.Hide();

				// An internal handler takes priority and forwards to the client itself. Requests
				// without one hand the raw JSON to the client directly.
				if(m_activeRequest.OnSuccess != null)
					m_activeRequest.OnSuccess(json);
				else if(m_activeRequest.OnSuccessClient != null)
					m_activeRequest.OnSuccessClient(json);

				// Runs after the callbacks so they still see m_activeRequest, then recycles the
				// request and starts the next one.
				ProcessNextQueuedRequest();
			}
		}

		internal void HandleFatalError(ResponseData responseData)
		{
			LogErrorF("Fatal error: {0} [code {1}]", ErrorMessages[responseData.error_code], responseData.error_code);
			// With a panel, the fatal message is shown and the session is left in place. Without
			// one, the session is aborted at once.
			if(m_errorPanel != null)
			{
				HideAllIngameUI();

				m_errorPanel.Show(UIErrorPanel.Style.Fatal, ErrorMessages[responseData.error_code]);
			}
			else
				AbortSession();
			
			//Clean up the failed request
			m_requestPool.Return(m_activeRequest);
			// The queue is not touched here, so waiting requests remain until AbortSession or a
			// logout clears them.
			m_activeRequest = null;
		}

		internal void HandleRecoverableError(ErrorCodes errorCode, bool retryOnFail = false)
		{
			// Looks up the player-facing text for the code, so the code must have an entry in
			// ErrorMessages.
			HandleRecoverableError(ErrorMessages[errorCode], retryOnFail);
		}
		internal void HandleRecoverableError(string message, bool retryOnFail = false)
		{
			LogErrorF("Recoverable error: {0}", message);

			//Notify the client
			if(m_activeRequest.OnFailure != null)
				m_activeRequest.OnFailure(message);
			else if(m_activeRequest.OnFailureClient != null)
				m_activeRequest.OnFailureClient(message);

			//Invalidate the request if we are logged in and the caller allows resending on failure
			//Since we're logged in we don't need to processes the queue since it will process on its own once
			//the failed request has been re-inserted
			if(LoggedIn && (m_activeRequest.ResendOnFailure || retryOnFail))
			{
				//Reinsert the failed request at the front of the queue 
				m_queue.AddFirst(m_activeRequest);
				// Clearing the active slot lets RetryFailedRequest pick the same request up from
				// the front of the queue. For example, a failed SetGameData made while logged in
				// waits there behind the retry/abort panel, while a failed Login, with no session
				// yet, is dropped and the queue moves on.
				m_activeRequest = null;

				//Without an error panel the game retries or aborts through RetryFailedRequest or AbortSession
				if(retryOnFail)
					RetryFailedRequest();
				else if(m_errorPanel != null)
					m_errorPanel.Show(UIErrorPanel.Style.RetryAbort, ConnectionError);
			}
			else
				ProcessNextQueuedRequest();
		}

		internal void ProcessNextQueuedRequest()
		{
			//Return active request to the pool and clear it
			m_requestPool.Return(m_activeRequest);
			m_activeRequest = null;

			//Process the next request
			ProcessRequestQueue();
		}

		internal void ResetInteractionTimer()
		{
			// Restarts the inactivity countdown and re-arms the one-time warning.
			m_lastInteractionTime = DateTime.UtcNow;
			m_inactivityWarningShown = false;
		}

		public void RetryFailedRequest()
		{
			// Restarts the queue from its head, where a failed resendable request was reinserted.
			ProcessRequestQueue();
		}

		public void AbortSession()
		{
			// Order matters: the queue is emptied first so no pending request survives the cleared
			// session, then the UI hides and listeners hear onSessionAborted.
			ClearRequestQueue();
			ResetSessionData();
			HideAllIngameUI();

			//Notify the client
			onSessionAborted.Invoke();
		}

		//Show the built-in login screen, optionally disabling autologin.
		//If no login screen is attached the method fails silently
		public void ShowLoginPanel(bool allowAutoLogin=true)
		{
			if(m_loginPanel != null)
				m_loginPanel.Show(allowAutoLogin);
		}

		public List<TeamData> ParseTeamsData(string jsonData)
		{
			// Parses a teams list from JSON without sending any request. The JSON must match the
			// fields of GetTeamsDataResponse.
			GetTeamsDataResponse result = JsonUtility.FromJson<GetTeamsDataResponse>(jsonData);
			return result.teams;
		}
	}
}
