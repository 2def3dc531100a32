/*
 * Shows a friend as a world-space marker on the campaign map, using sprite and mesh renderers
 * instead of NGUI widgets. Start raises every child renderer's sorting order by an offset shared
 * by all instances, then redraws from cached data. Clicks are forwarded to the campaign map.
 * OnMouseDownCustom opens either the profile popup or the send-gift popup, and both refetch
 * additional data through UpdateAdditionalData. SetLives shows the life button when a gift can be
 * sent now.
 */
using UnityEngine;

public class FriendButtonUnity : MonoBehaviour
{

    internal FriendInfo friendInfo;
    internal int slotNumber;
    public GameObject onlineObject;
    public GameObject lifeButton;

    public SpriteRenderer Loading;
    public MeshRenderer PhotoTexture;
    private Vector3 ScaleTo = new Vector3(1.2f,1.2f,1.2f);
    private Vector3 OriginalScale = Vector3.one;



    /// <summary>
    /// Shared by all instances and raised by one on each UpdateRenderer, so later markers draw
    /// above earlier ones.
    /// </summary>
    static int rendererOffset = 0;
    private bool showProfilePopup = true;

    private void UpdateRenderer()
    {
        // Includes inactive children. For example, the third marker to start (offset 2) adds 10 to
        // each renderer and to its RendererSortLayerScript.
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        foreach (Renderer renderer in renderers)
        {
            int offset = rendererOffset * 5;
            renderer.sortingOrder += offset;
            RendererSortLayerScript sortScript = renderer.GetComponent<RendererSortLayerScript>();
            if (sortScript)
            {
                sortScript.sortingOrder += offset;
            }
        }
        rendererOffset++;
    }

    void Start()
    {
        UpdateRenderer();
        UpdateData();
    }

    public void OnMouseDown()
    {
        // The map's instance is used without a null check, so it must already exist.
        CampaignMapUnity campaignMap = CampaignMapUnity.GetInstance();
        campaignMap.OnMouseDown();
    }
    /// <summary>
    /// Ignored while a popup is shown or the pointer is over a GUI element. While showProfilePopup
    /// is true the profile popup opens and the gift popup is skipped.
    /// </summary>
    public virtual void OnMouseDownCustom()
    {
        if (IngamePopupGeneral.PopupsShown())
        {
            return;
        }
        if (GuiBase.IsOnGuiElement(Input.mousePosition))
        {
            return;
        }
        if (showProfilePopup)
        {
            FriendProfilePopup.ShowPopup(friendInfo, () =>
            {
                friendInfo.GetAdditionalData(UpdateAdditionalData, true, false);

            });
            return;
        }
        SendGiftPopup.ShowPopup(friendInfo, () =>
        {
            friendInfo.GetAdditionalData(UpdateAdditionalData, true, false);
        });

    }
    public void OnMouseEnter()
    {
        if (IngamePopupGeneral.PopupsShown() || lifeButton == null)
        {
            return;
        }
        // Grows to 1.2 over 0.2 seconds on hover and shrinks back to 1 over 0.3 seconds on exit,
        // unless a popup is shown.
        TweenScale.Begin(lifeButton, 0.2f, ScaleTo);
        
    }

    public void OnMouseExit()
    {
        if (IngamePopupGeneral.PopupsShown() || lifeButton == null)
        {
            return;
        }
        TweenScale.Begin(lifeButton, 0.3f, OriginalScale);

    }
    internal void SetFriendInfo(FriendInfo newFriendInfo, MonsterKind fallbackFace = MonsterKind.None, int photoW = 100, int photoH = 100)
    {
        if (friendInfo == null)
        {
            friendInfo = newFriendInfo;
        }
        else
        {
            if (friendInfo.name != newFriendInfo.name)
            {
                Debug.LogError("Replacing friend info " + friendInfo.GetFullName() + "->" + newFriendInfo.GetFullName());
            }
            friendInfo = newFriendInfo;
        }
        // Loading and PhotoTexture are used without null checks, so both must be assigned.
        friendInfo.GetPhoto(Loading.gameObject, PhotoTexture.gameObject, fallbackFace, photoW, photoH);

        if (onlineObject != null)
        {
            NGUITools.SetActiveSelf(onlineObject, friendInfo.online);
        }
        friendInfo.GetAdditionalData(UpdateAdditionalData, false, false);
    }

    void UpdateAdditionalData(FriendInfoResponse friendInfoResponse, FriendInfo thisFriendInfo)
    {
        if (friendInfoResponse != null)
        {
            if (onlineObject != null)
            {
                NGUITools.SetActiveSelf(onlineObject, friendInfoResponse.online);
            }

            SetLives(friendInfoResponse);
        }
    }
    void SetLives(FriendInfoResponse friendInfoResponse)
    {
        // The life button is shown only for someone else who can receive a gift while Auth allows
        // sending now. Colliders follow that state only when profile popups are off, so a marker
        // in profile mode stays clickable.
        if (Friends.GetMyInfo() != friendInfo && friendInfo.CanGiftBeReceived() && Auth.CanGiftsBeSentNow())
        {
            if (lifeButton != null)
            {
                NGUITools.SetActiveSelf(lifeButton.gameObject, true);
            }
            if (GetComponent<Collider>()!=null && !showProfilePopup)
            {
                GetComponent<Collider>().enabled = true;

            }
            if (GetComponent<Collider2D>() != null && !showProfilePopup)
            {
                GetComponent<Collider2D>().enabled = true;

            }
        }
        else
        {
            if (lifeButton != null)
            {
                NGUITools.SetActiveSelf(lifeButton.gameObject, false);
            }
            if (GetComponent<Collider>() != null && !showProfilePopup)
            {
                GetComponent<Collider>().enabled = false;

            }
            if (GetComponent<Collider2D>() != null && !showProfilePopup)
            {
                GetComponent<Collider2D>().enabled = false;
            }
        }
       
    }
    
   
    internal void Reset()
    {
        UpdateAdditionalData(friendInfo.friendInfoResponse, friendInfo);
    }

    void UpdateData()
    {
        if (friendInfo != null)
        {
            UpdateAdditionalData(friendInfo.friendInfoResponse, friendInfo);

        }
        else
        {
            UpdateAdditionalData(null, null);

        }

    }
    /// <summary>
    /// Rebinds with a 48 by 48 photo and no fallback face, then redraws from the cached response.
    /// </summary>
    public void Sync(FriendInfo info)
    {
        

        SetFriendInfo(info,MonsterKind.None,48,48);

        UpdateData();
    }
}
