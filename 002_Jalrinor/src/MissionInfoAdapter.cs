/*
 * Fills each row of a mission list from MissionInfo items, and can switch the whole list into a
 * single download card when the first item's mission group still has to be downloaded. ResetView
 * at index 0 decides the mode and stores missionGroup, isDownload and isAllLocked, and every later
 * row reads those fields, so later rows rely on index 0 having been reset first. DownloadManager
 * events subscribed in Start are filtered by group ID, posted to the main thread through UniRx and
 * throttled before they refresh the progress bar or rebuild the list. Row and download buttons
 * carry their item in NGUIClick.obj and route to OnMissionClick or OnDownloadClick.
 */
using UnityEngine;
using Jalrinor.Excel;
using Jalrinor.UI;
using Jalrinor.Scenes;
using jalriNor.Net;
using Jalrinor.Cs;

public partial class MissionInfoAdapter : AbsListAdapter<MissionInfo>
{
	public Camera uiCamera;
	public UISprite bg;
	public UISprite lockIcon;
	public UISprite starIcon;
	public UILabel starLabel;
	
	public UISprite downloadIcon;
	public UILabel downloadTitle;
	public UILabel downloadDescription; 
	public UILabel downloadSize;
	public NGUIClick downloadClick;
	public GameObject downloadGo;
	
	public GameObject missionGo;
	
	public GameObject downloadBtnGo;
	public GameObject downloadProgressGo;
	public UILabel downloadProgressLabel;
	public UISprite downloadProgress;
	/// <summary>
	/// Real time of the last handled finish event; OnDownloadFinish drops any later event that
	/// arrives within 0.1 s of it.
	/// </summary>
	private float lastState = 0f;
	/// <summary>
	/// Set only when row 0 shows the download card; while it is null both download handlers ignore
	/// every event.
	/// </summary>
	private MissionGroup missionGroup = null;
	
	/// <summary>
	/// Real time of the last handled progress event, used for the same 0.1 s throttle as lastState.
	/// </summary>
	private float lastProgress = 0f;
	
	/// <summary>
	/// When true, ResetView hides every row view and only the download card is visible.
	/// </summary>
	public bool isDownload = false;
	/// <summary>
	/// Copied from row 0's lock state and read by later rows to decide whether an unavailable row
	/// shows its padlock.
	/// </summary>
	private bool isAllLocked = true;
	
	private static Color sColorAvailable = Color.white;
	private static Color sColorInavailable = Color.gray;

	/// <summary>
	/// Subscribes to the DownloadManager singleton; OnDestroy removes the same two handlers so that
	/// the singleton does not keep calling a destroyed adapter.
	/// </summary>
	void Start(){
		DownloadManager.Instance.onFinish += OnDownloadFinish;
		DownloadManager.Instance.onProgress += OnDownloadProgress;
	}
	
	void OnDestroy(){
		DownloadManager.Instance.onFinish -= OnDownloadFinish;
		DownloadManager.Instance.onProgress -= OnDownloadProgress;
	}
	/// <summary>
	/// A downloader matches when its Id contains the group ID as a substring. Both completion and
	/// failure end by rebuilding this list and the MissionGroupAdapter, so row 0 re-checks
	/// IsDownloaded; failures show a toast first.
	/// </summary>
	private void OnDownloadFinish(IDownloader downloader){
		if(missionGroup != null && downloader.Id.Contains(missionGroup.ID)){
			UniRx.MainThreadDispatcher.Post(() => {
				// Throttle example: if finish callbacks are handled at 10.00 s and 10.05 s, the
				// second is dropped because 0.05 is less than 0.1.
				if(Time.realtimeSinceStartup - lastState < 0.1f){
					return;
				}
				lastState = Time.realtimeSinceStartup;
				switch(downloader.CurrentState){
				case State.COMPLETED:
					break;
				case State.TIMEOUT:
				case State.FAILED:
					SingletonScript<UIToaster>.Instance.Toast("Network connect failed!");
					break;
				}
				Reset();
				GameObjectPool.Instance.FindComponent<MissionGroupAdapter>("_UI").Reset();
			});
		}
	}
	
	/// <summary>
	/// Applies the same ID filter and 0.1 s throttle as the finish handler, but only redraws the
	/// progress bar.
	/// </summary>
	private void OnDownloadProgress(IDownloader downloader){
		if(missionGroup != null && downloader.Id.Contains(missionGroup.ID)){
			UniRx.MainThreadDispatcher.Post(() => {
				if(Time.realtimeSinceStartup - lastProgress < 0.1f){
					return;
				}
				lastProgress = Time.realtimeSinceStartup;
				UpdateProgress();
			});
		}			
	}
	
	/// <summary>
	/// Needs missionGroup to be non-null, which both handlers check before posting. For example, 5
	/// MB done of 20 MB gives a fillAmount of 0.25 and a label made of the two StringUtils.ToSize
	/// strings joined by a slash.
	/// </summary>
	private void UpdateProgress(){
		long current = missionGroup.CurrentSize() ;
		long total = missionGroup.TotalSize();
		downloadProgressLabel.text = StringUtils.ToSize(current) + "/" + StringUtils.ToSize(total);
		downloadProgress.fillAmount = (float) current / total;
	}
	
	public override void ResetView(int index, GameObject view){
		MissionInfo item = GetItem(index);
		if(item != null){
			// Only index 0 chooses between download mode and mission mode; all other indices reuse
			// the state it leaves behind.
			if(index == 0){
				// The download card needs all three conditions: the group is flagged as needing a
				// download, it is not yet downloaded, and SysInfoManager.IsSysLevelHigh holds.
				if(ShooterData.Instance.IsNeedDownload(item.mission_group) && !ShooterData.Instance.IsDownloaded(item.mission_group) && SysInfoManager.IsSysLevelHigh){
					missionGroup = ShooterData.Instance.GetExtraMissionGroup(item.mission_group);
					bg.gameObject.SetActiveRecursively(true);
					downloadGo.SetActiveRecursively(true);
					NGUIRes.SetIcon(downloadGo.transform.Find("download_01_sceneimg01").GetComponent<UISprite>(), missionGroup.group_icon, true);
					NGUIRes.SetText(downloadTitle, missionGroup.group_title);
					NGUIRes.SetText(downloadDescription, missionGroup.group_info);
					NGUIRes.SetText(downloadSize, missionGroup.group_size);
					// While a download is running, the button is swapped for the progress bar.
					if(missionGroup.isDownloading()){
						downloadBtnGo.SetActiveRecursively(false);
						downloadProgressGo.SetActiveRecursively(true);
					} else {
						downloadBtnGo.SetActiveRecursively(true);
						downloadProgressGo.SetActiveRecursively(false);
					}
					// The click component is reused across resets, so clearing it first keeps
					// exactly one OnDownloadClick attached.
					downloadClick.ClearListener();
					downloadClick.obj = missionGroup;
					downloadClick.onClick += OnDownloadClick;
					
					missionGo.SetActiveRecursively(false);
					isDownload = true;
					bg.gameObject.SetActiveRecursively(false);
					lockIcon.gameObject.SetActiveRecursively(false);
					starIcon.gameObject.SetActiveRecursively(false);
					starLabel.gameObject.SetActiveRecursively(false);
					isAllLocked = false;
				} else {
					bg.gameObject.SetActiveRecursively(false);
					downloadGo.SetActiveRecursively(false);
					missionGo.SetActiveRecursively(true);
					isDownload = false;
					// A locked first mission shows the lock background and its star_limit, and it
					// marks the list as all locked for later rows.
					if(item.is_locked){
						bg.gameObject.SetActiveRecursively(true);
						lockIcon.gameObject.SetActiveRecursively(true);
						starIcon.gameObject.SetActiveRecursively(true);
						starLabel.gameObject.SetActiveRecursively(true);
						starLabel.text = item.star_limit.ToString();
						isAllLocked = true;
					} else {
						bg.gameObject.SetActiveRecursively(false);
						lockIcon.gameObject.SetActiveRecursively(false);
						starIcon.gameObject.SetActiveRecursively(false);
						starLabel.gameObject.SetActiveRecursively(false);
						isAllLocked = false;
					}
				}
			} 
			
			// In download mode every row view, row 0 included, is hidden, and nothing else in it
			// is set.
			if(isDownload){
				view.SetActiveRecursively(false);
				return;
			} else {
				
				view.SetActiveRecursively(true);
				Transform transNubLabel = view.transform.Find("missioninfo_01_panelbtn01/missioninfo_01_nub101");
				if(transNubLabel != null){
					UILabel nubLabel = transNubLabel.GetComponent<UILabel>();
					// Shows only the part of mission_code before the first dot, so "3.2" shows
					// "3"; a code without a dot is shown whole.
					nubLabel.text = item.mission_code.Contains(".") ? item.mission_code.Split('.')[0]: item.mission_code;
				}
				NGUIClick click = view.transform.Find("missioninfo_01_panelbtn01/missioninfo_01_btn201").GetComponent<NGUIClick>();
				// Views are recycled, so the old listener is cleared before the current item and
				// handler are bound.
				click.ClearListener();
				click.obj = item;
				click.onClick += OnMissionClick;
				
				// Points every anchor and stretch in the row at uiCamera so that their layout is
				// computed against that camera.
				UIAnchor[] anchors = view.GetComponentsInChildren<UIAnchor>();
				for(int i = 0; i < anchors.Length; i++){
					anchors[i].uiCamera = uiCamera;
				}
				
				UIStretch[] stretches = view.GetComponentsInChildren<UIStretch>();
				for(int i = 0; i < stretches.Length; i++){
					stretches[i].uiCamera = uiCamera;
				}
				
				// Stars light from star103 backwards: 1 finished task lights 103, and 2 light 102
				// and 103. A count outside 0–3 leaves the sprites as they were.
				switch(item.GetFinishedTaskCount()){
				case 0:
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_star101").enabled = false;
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_star102").enabled = false;
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_star103").enabled = false;
					break;
				case 1:
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_star101").enabled = false;
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_star102").enabled = false;
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_star103").enabled = true;
					break;
				case 2:
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_star101").enabled = false;
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_star102").enabled = true;
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_star103").enabled = true;
					break;
				case 3:
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_star101").enabled = true;
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_star102").enabled = true;
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_star103").enabled = true;
					break;
				}
				
				
				// Type picks the style icon; types 4 and 5 share an icon and are the only ones
				// that show the boss sprite. An unknown type keeps whatever icon the view already
				// had.
				switch(item.type){
				case 1:
					NGUIRes.SetIcon(GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_lvstyle01"), "UI/All0.lvstyle_01", true);
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_boss01").enabled = false;
					break;
				case 6:
					NGUIRes.SetIcon(GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_lvstyle01"), "UI/All0.lvstyle_06", true);
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_boss01").enabled = false;
					break;
				case 7:
					NGUIRes.SetIcon(GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_lvstyle01"), "UI/All0.lvstyle_05", true);
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_boss01").enabled = false;
					break;
				case 3:
					NGUIRes.SetIcon(GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_lvstyle01"), "UI/All0.lvstyle_02", true);
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_boss01").enabled = false;
					break;
				case 2:
					NGUIRes.SetIcon(GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_lvstyle01"), "UI/All0.lvstyle_03", true);
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_boss01").enabled = false;
					break;
				case 4:
				case 5:
					NGUIRes.SetIcon(GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_lvstyle01"), "UI/All0.lvstyle_04", true);
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_boss01").enabled = true;
					break;
				default:
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_boss01").enabled = false;
					break;
				}
				
				if(item.night_vision){
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_night01").enabled = true;
				} else {
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_night01").enabled = false;
				}
				
				// Available rows are tinted white and show their number. Unavailable rows are
				// tinted gray and hide the number, and they show a white padlock only when row 0
				// was not locked.
				if(item.IsAvailable()){
					UISprite[] sprites = view.GetComponentsInChildren<UISprite>();
					for(int i = 0; i <sprites.Length; i++) {
						sprites[i].color = sColorAvailable;
					}
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_lock01").enabled = false;
					view.transform.Find("missioninfo_01_panelbtn01/missioninfo_01_nub101").GetComponent<UILabel>().enabled = true;
				} else {
					UISprite[] sprites = view.GetComponentsInChildren<UISprite>();
					for(int i = 0; i <sprites.Length; i++) {
						sprites[i].color = sColorInavailable;
					}
					if(this.isAllLocked){
						GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_lock01").enabled = false;
					} else {
						GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_lock01").enabled = true;
						GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_lock01").color = sColorAvailable;
					}
					view.transform.Find("missioninfo_01_panelbtn01/missioninfo_01_nub101").GetComponent<UILabel>().enabled = false;
				}
				
				// nub102 gets the star_limit text only when the requirement exceeds the player
				// level on a locked item; in both branches nub102 and star104 end up disabled.
				if(item.star_limit > GameContext.Instance.player_level && item.is_locked){
					GetChild<UILabel>(view, "missioninfo_01_panelbtn01/missioninfo_01_nub102").text = item.star_limit.ToString();
					GetChild<UILabel>(view, "missioninfo_01_panelbtn01/missioninfo_01_nub102").enabled = false;
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_star104").enabled = false;
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_star104").color = sColorAvailable;
				} else {
					GetChild<UILabel>(view, "missioninfo_01_panelbtn01/missioninfo_01_nub102").enabled = false;
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_star104").enabled = false;
					GetChild<UISprite>(view, "missioninfo_01_panelbtn01/missioninfo_01_star104").color = sColorAvailable;
				}
			}
		} else {
			// A null item, such as an index past the end of the list, hides the view.
			view.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Unavailable missions are ignored. Otherwise the mission ID and the "ShooterPlaying" scene
	/// parameter are stored before the UI moves to STATE_READY with the mission.
	/// </summary>
	public void OnMissionClick(GameObject go, object obj){
		if(obj != null){
			MissionInfo mi = (MissionInfo) obj;
			bool available = mi.IsAvailable();
			if(available) {
				GameContext.Instance.tmp_current_mission = mi.ID;
				PlayingSceneParam param = new PlayingSceneParam();
				param.missionInfo = mi;
				SceneManager.Instance.SetSceneParam("ShooterPlaying", param);
				SingletonScript<ShooterUIManager>.Instance.Next("STATE_READY", mi);
			}
		}
	}
	
	/// <summary>
	/// Starts the group download, then resets this list so that row 0 shows the progress bar,
	/// refreshes the WeaponGoList progress and logs the pack download with the group ID and install
	/// day.
	/// </summary>
	public void OnDownloadClick(GameObject go, object obj){
		if(obj != null){
			MissionGroup mg = (MissionGroup) obj;
			string[] urls = mg.download_urls.Split(new char[]{','});
			mg.Download();
			Reset();
			GameObjectPool.Instance.FindComponent<WeaponGoList>("_UI").UpdateProgress();
			FlurryLogger.Instance.Download_pack(mg.ID, GameContext.Instance.st_install_day);
		}
	}
}
