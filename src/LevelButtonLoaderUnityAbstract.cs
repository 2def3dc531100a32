/*
 * Base for level-button placeholders on the campaign map. Subclasses supply the object's name and
 * bind their level to the inner LevelButtonNew. On Start, UpdateLevelButton renames the object and
 * copies any missing textures to the inner button before binding. The inner button is shown only
 * while this object is visible to a camera.
 */
using UnityEngine;

public abstract class LevelButtonLoaderUnityAbstract : MonoBehaviour
{
	public int subLevelIndex;
    public GameObject textureOnCompleted;
    public GameObject textureOnActive;
    public GameObject activateOnCompleted;
    public int designIndex;
	public LevelButtonNew levelButton;
	
	protected abstract string GenerateDesiredButtonName();
	
    public abstract void SetLevelToInternalLevelButton();

    public void UpdatePrefabName()
	{
	    this.transform.name = this.GenerateDesiredButtonName();
	}

    void Start()
    {
    UpdateLevelButton();
    }
    void OnBecameVisible() {
        // levelButton is used without a null check here, so it must be assigned.
        NGUITools.SetActiveSelf(levelButton.gameObject,true);
    }
    void OnBecameInvisible()
    {
        NGUITools.SetActiveSelf(levelButton.gameObject, false);
    }

    public abstract int GetTotalLevelIndex();
	
	public void UpdateLevelButton(bool sortZ = false)
	{		
		CampaignMapUnity campaignMapUnity = CampaignMapUnity.GetInstance();
        if (campaignMapUnity != null)
        {
            if (campaignMapUnity.mapVolume == CampaignMapUnity.MapVolume.TEST && sortZ)
            {
                // On the TEST map with sortZ set, depth follows height: for example, y = 250 gives
                // z = 2.5.
                this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, (this.transform.localPosition.y / 100));
            }
        }
        else {
            Debug.LogWarning("CampaignMap not found yet!");
        }
		UpdatePrefabName();

        if (this.levelButton != null)
        {
            // Only empty texture slots are filled, so textures already on the inner button are
            // kept.
            if (this.levelButton.textureOnCompleted == null)
            {
                this.levelButton.textureOnCompleted = textureOnCompleted;
            }
            if (this.levelButton.textureOnActive == null) {
                this.levelButton.textureOnActive = textureOnActive;
            }
            SetLevelToInternalLevelButton();
        }
	}
}
