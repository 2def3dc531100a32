/// <summary>
/// Build configuration: fixed flags for save-format merging, the editor and level updates; lobby
/// endpoints read from config, with a built-in fallback address when the configured one is empty;
/// and factories that create or deserialize progress. DeserializeLevelConfig attaches a new
/// LevelConfig component to the given object, fills it from JSON into the out parameter and returns
/// that component. The legacy device-id flag depends on the configured skin name.
/// </summary>
public class SetupCod : Setup
{
	public override bool mergeSaveFormats
	{
		get
		{
			return false;
		}
	}

	public override bool LegacyDeviceUniqueIdentifier
	{
		get
		{
			return The.config.skin == "ClashOfDiamonds";
		}
	}

	public override bool editorEnabled
	{
		get
		{
			return true;
		}
	}

	public override bool levelUpdatesEnabled
	{
		get
		{
			return true;
		}
	}

	public override string LobbyServerAddress
	{
		get
		{
			if (!string.IsNullOrEmpty(The.config.lobbyServerAddress)) {
				return The.config.lobbyServerAddress;
			}
			return "http://gdb.lobby.example:8080/cop/rest/";
		}
	}

	public override string LobbyServersUrl
	{
		get
		{
			return The.config.loadBalancerUrl;
		}
	}

	public override ProgressAbstract CreateDefaultSave()
	{
		return Progress.CreateDefaultSave();
	}

	public override ProgressAbstract DeserializeProgress(string json)
	{
		return Progress.Deserialize(json);
	}

	public override LevelConfigAbstract DeserializeLevelConfig(string json, UnityEngine.GameObject go, out LevelConfigAbstract result)
	{
		LevelConfig levelConfig = go.AddComponent<LevelConfig>();
		result = LevelConfig.Deserialize(json, levelConfig);
		return levelConfig;
	}
}
