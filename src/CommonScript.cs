using UnityEngine;
using UnityEngine.UI;

public class CommonScript : MonoBehaviour
{
	static CommonScript instance;
	const float UpdateInterval = 1.0f;
	internal string stringFPS;
	internal float fps;
	int frames;
	float lastUpdate;
	GUIStyle style;

	public static bool CreateInstance()
	{
		if (instance != null)
			return false;

		var go = new GameObject("CommonScript");
		instance = go.AddComponent<CommonScript>();
		DontDestroyOnLoad(instance);
		return true;
	}

	void Awake()
	{
		SetDeviceID();

		int count = 0;
		foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>()) {
			if (mb != this)
				count++;
		}
		#if !COMMON_SCRIPT_ALLOW_DUPLICATES
		if (count > 0) {
			Debug.LogError("Please remove CommonScript from " + gameObject, gameObject);
		}
		#endif

		if (instance != null)
		{
			#if !COMMON_SCRIPT_ALLOW_DUPLICATES
			if (count == 0)
				Destroy(this);
			else
			#endif
				enabled = false;
			return;
		}
		else
		{
			instance = this;
			#if !COMMON_SCRIPT_ALLOW_DUPLICATES
			if (count == 0)
			#endif
				DontDestroyOnLoad(instance);
		}

		#if !UNITY_WEBGL
		if (Application.isEditor) {
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = 1000;
		}
		else
		{
			Application.targetFrameRate = 30;
		}
		#endif
	}

	void Start()
	{
		lastUpdate = Time.realtimeSinceStartup;
		frames = 0;
		fps = -1.0f;

		style = new GUIStyle();
		style.fontSize = 40;
	}

	void Update()
	{
		if (Utils.GetKeyDown(KeyCode.Return, false, true, false))
			Utils.ToggleFullscreen();
		UpdateFPS();
	}

	void UpdateFPS()
	{
		float timeNow = Time.realtimeSinceStartup;
		float dt = (timeNow - lastUpdate);
		frames++;
		if (dt > UpdateInterval)
		{
			fps = frames/dt;
			stringFPS = string.Format("FPS: {0}", Mathf.RoundToInt(fps));
			lastUpdate = Time.realtimeSinceStartup;
			frames = 0;
		}
	}

	void OnGUI()
	{
		if (GlobalSetup.showFps)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(stringFPS, style);
			GUILayout.EndHorizontal();
		}
	}

	void OnEnable()
	{
		Logger.RegisterCustomLogHandler();
	}

	void OnDisable()
	{
		Logger.UnRegisterCustomLogHandler();
	}

	void OnApplicationQuit()
	{
		if (!string.IsNullOrEmpty(The.config.ixtyKey))
		{
			Ixty.LogSessionEnd();
		}
	}


	static bool automaticLoseFocus;

	public void OnApplicationFocus(bool focusStatus)
	{
		if (The.setup.pauseOnLostFocus)
		{
			if (!focusStatus
				&& !ConfigPanel.instance.optionPanelShown
				&& !GlobalSetup.bot)
			{
				automaticLoseFocus = true;
				GlobalLogic.Pause();
				ConfigPanel.instance.ToggleSecondLevel();
			}
			else if (focusStatus
					 && automaticLoseFocus
			         && ConfigPanel.instance.optionPanelShown)
			{
				automaticLoseFocus = false;
				GlobalLogic.Unpause();
				ConfigPanel.instance.ToggleSecondLevel();
			}
		}
	}


	public static void SetDeviceID()
	{
		GlobalSetup.deviceID = DeviceUniqueIdentifier.Get();
	}
}
