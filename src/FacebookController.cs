/*
 * Handles Facebook sign-in, the player's profile name and picture, coin rewards for friend
 * invites, and a cache of friends' scores. Start either initializes the SDK or reactivates it, and
 * each path ends in LogInOutChanges, which refreshes the avatar and tells the main menu about the
 * login state. A successful login starts two Graph requests: their callbacks store the name and id
 * in UserSettings and write the picture to a PNG, which ChangeAvatarTexture reloads later.
 * FacebookInvite works out the coins for newly invited ids, and collectInviteCoinScreenCollect
 * then saves those ids and pays the coins. Friend score data is stored as JSON, then read back to
 * fill arrays of up to ten friends and request their pictures.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using Facebook.MiniJSON;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using System.Linq;
using System.IO;
using UnityEngine.SceneManagement;
using Firebase.Analytics;

public class FacebookController : SingletonBehaviour<FacebookController> {

    [SerializeField]
    private RawImage profilePictureRawImage;
    [SerializeField]
    private Texture girlAvatarPlaceHolder;

    /// <summary>
    /// The texture currently shown as the profile picture, held so ChangeAvatarTexture can destroy
    /// it when it loads a replacement.
    /// </summary>
    private Texture2D picture;
    /// <summary>
    /// Set by FacebookInvite to the stored ids plus the new ones, and read by
    /// collectInviteCoinScreenCollect, so it is null until an invite has returned new recipients.
    /// </summary>
    private List<string> invitedUserIds;

    /// <summary>
    /// Sized 11, but GetFriendProfilePhotos fills at most indexes 0 to 9, so the last slot of each
    /// array is never written.
    /// </summary>
    private string[] friendNames = new string[11];
    /// <summary>
    /// Filled asynchronously by ScorePictureCallback, at the same index as the matching name and
    /// score.
    /// </summary>
    private Texture2D[] friendPictures = new Texture2D[11];
    private int[] friendsScores = new int[11];

    [SerializeField]
    private GameObject collectInviteCoinScreen;

    [SerializeField]
    private Text collectInviteCoinScreenText;

    /// <summary>
    /// Five coins per newly invited friend, set by FacebookInvite and paid out by
    /// collectInviteCoinScreenCollect.
    /// </summary>
    private ObscuredInt inviteCoinCount;

    private void Start()
    {
        // Shows an avatar at once; LogInOutChanges refreshes it again after the SDK is ready.
        ChangeAvatarTexture();

        if (!FB.IsInitialized)
        {
            // OnPause is the SDK's hide callback: it gets false when Facebook UI covers the game
            // and true when the game shows again.
            FB.Init(InitCallback, OnPause);
        }
        else
        {
            FB.ActivateApp();
            // Passes false so the menu refreshes without opening the connected screen.
            LogInOutChanges(false);
        }
    }

    void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
            // Continue with Facebook SDK
            if (FB.IsLoggedIn)
                GetUserFriends();

            LogInOutChanges(false);
        }
        else {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    void OnPause(bool isGameShown)
    {
        // A time scale of 0 stops time-based updates while the game is hidden, and 1 restores
        // normal speed.
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    public bool IsLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    public void Login()
    {
        // user_friends is the permission that the /me/friends request in GetUserFriends depends
        // on.
        var perms = new List<string>() { "public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(perms, AuthCallback);
    }

    public void LogOut()
    {
        FB.LogOut();
        LogInOutChanges(false);
    }

    void AuthCallback(ILoginResult result)
    {
        // Tests FB.IsLoggedIn rather than the result, so a cancelled login with no error falls
        // through both branches and changes nothing.
        if (FB.IsLoggedIn)
        {
            // AccessToken class will have session details
            var aToken = AccessToken.CurrentAccessToken;
            // Print current access token's User ID
            Debug.Log(aToken.UserId);
            // Print current access token's granted permissions
            foreach (string perm in aToken.Permissions)
            {
                Debug.Log(perm);
            }

            // The two Graph calls run independently and their callbacks may finish in either
            // order: one saves the name and id, the other saves the picture.
            FB.API("/me?fields=about,email,name", HttpMethod.GET, SetNameIDAccordingToResult);
            FB.API("/me/picture?type=normal", HttpMethod.GET, SetImageAccordingToResult);

            LogInOutChanges(true);
        }
        else if (result.Error != null)
        {
            LogInOutChanges(true);
        }
    }

    private void LogInOutChanges(bool showConnectedScreen)
    {
        // The avatar is updated before the menu is told about the login state.
        ChangeAvatarTexture();
        UIMainMenu.instance.CheckFacebookLoggedIn(showConnectedScreen);
    }

    public void FacebookInvite()
    {
        // No recipients or filters are given, so the SDK dialog lets the user choose whom to
        // invite.
        FB.AppRequest("Come play this great game!", null, null, null, null, null, null, delegate (IAppRequestResult result) {
            if (string.IsNullOrEmpty(result.Error))
            {
                // The "to" value of the raw result is a comma-separated list of recipient ids.
                var data = Json.Deserialize(result.RawResult) as Dictionary<string,object>;
                string recipients;
                int invitedFriendsCount = 0;
                if (Utilities.TryGetValue(data, "to", out recipients))
                {
                    var recipientIds = new List<string>(recipients.Split(','));
                    // When nothing is stored, splitting the empty string gives a list holding one
                    // empty id.
                    invitedUserIds = new List<string>(ObscuredPrefs.GetString("invited_user_ids", string.Empty).Split(','));

                    // Except drops ids that were rewarded before and also duplicates within this
                    // batch. For example, recipients "a,b,c" against stored "a" leave b and c, so
                    // the count is 2.
                    var newRecipientIds = recipientIds.Except(invitedUserIds).ToList<string>();
                    invitedFriendsCount = newRecipientIds.Count;

                    if (invitedFriendsCount > 0) {
                        // The new ids are added only in memory here and are written to prefs when
                        // the reward is collected.
                        invitedUserIds.AddRange(newRecipientIds);

                        collectInviteCoinScreen.SetActive(true);
                        // For example, 3 new invitees give 15 coins.
                        inviteCoinCount = 5 * invitedFriendsCount;
                        collectInviteCoinScreenText.text = "You have sent " + invitedFriendsCount + " invitations and earned "+inviteCoinCount+" coins!";
                        for (int i = 0; i < invitedFriendsCount; i++)
                        {
                            // One analytics event per new invitee.
                            FirebaseAnalytics.LogEvent("facebook_invite");
                        }
                    }
                    else
                    {
                        // With no new recipients the reward screen stays hidden and a later
                        // collect would pay nothing.
                        inviteCoinCount = 0;
                    }

                }
            }
        });
    }

    /// <summary>
    /// Must run only after a successful invite has set invitedUserIds; persisting and paying
    /// happen together so a reward cannot be collected without recording the ids.
    /// </summary>
    public void collectInviteCoinScreenCollect()
    {
        collectInviteCoinScreen.SetActive(false);
        // Overwrites the stored list with the whole in-memory list, which already holds the older
        // ids.
        ObscuredPrefs.SetString("invited_user_ids", string.Join(",", invitedUserIds.ToArray()));
        UserSettings.instance.AddCoins(inviteCoinCount);
    }

    void SetNameIDAccordingToResult(IGraphResult result)
    {
        if (result.ResultDictionary != null)
        {
            // Reads both name and id; the request asks for name, and the Graph API returns id with
            // every object.
            UserSettings.instance.SetFacebookInfo(result.ResultDictionary["name"].ToString(), result.ResultDictionary["id"].ToString());
        }
    }

    void SetImageAccordingToResult(IGraphResult result)
    {
        if (result.Texture != null)
        {
            var path = Application.persistentDataPath + "/profilePicture.png";
            // The PNG is saved so that ChangeAvatarTexture can show the picture on later starts
            // without a network request.
            System.IO.File.WriteAllBytes(path, result.Texture.EncodeToPNG());
            picture = result.Texture;
            profilePictureRawImage.texture = picture;
        }
    }

    private void GetUserFriends()
    {
        if (FB.IsLoggedIn)
        {
            FB.API("/me/friends?fields=id,name", HttpMethod.GET, delegate (IGraphResult result) {
                var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                // Stops quietly when the response does not parse into an object or has no "data"
                // array.
                if (dict == null || !dict.ContainsKey("data")) { return; }
                List<object> friends = (List<object>)dict["data"];

                foreach (var friend in friends)
                {
                    Debug.Log(((Dictionary<string,object>)friend)["name"]);
                }
            });
        }
    }

    private void SaveUserFriendScoreData(IGraphResult result)
    {
        if (result.ResultDictionary != null)
        {
            // The result dictionary is turned back into JSON text so it can be stored as a string.
            JSONObject requestData = new JSONObject(Utilities.ToJson(result.ResultDictionary));
        
            Debug.Log(requestData.ToString());
            
            UserSettings.instance.SetFacebookFriendData(requestData.ToString());
            // Both calls below read the data back from UserSettings rather than using requestData,
            // so it must be stored first.
            AnalyzeUserScoreForMapIcons();

            GetFriendProfilePhotos();
        }
    }

    private void AnalyzeUserScoreForMapIcons()
    {
        // Does nothing when no friend data has been stored.
        if (string.IsNullOrEmpty(UserSettings.instance.GetFacebookFriendData())) { return; }

        JSONObject requestData = new JSONObject(UserSettings.instance.GetFacebookFriendData());

        for (int i = 0; i < requestData["data"].Count; i++)
        {
            int score = (int)requestData["data"][i]["score"].n;
            if (score >0 && requestData["data"][i]["user"]["id"].str != UserSettings.instance.GetFacebookID())
            {
            }
        }
    }

    private void GetFriendProfilePhotos()
    {
        // Expects stored friend data containing a "data" array, as set by SaveUserFriendScoreData.
        JSONObject requestData = new JSONObject(UserSettings.instance.GetFacebookFriendData());
            
        int friendCount = requestData["data"].Count;
        // Both branches cap at ten entries: 4 friends fill indexes 0–3, while 15 friends fill only
        // 0–9.
        if (friendCount < 11)
        {
            for (int i = 0; i < friendCount; i++)
            {
                friendsScores[i] = (int)requestData["data"][i]["score"].n;
                friendNames[i] = requestData["data"][i]["user"]["name"].str;
                // A C# for-loop variable is shared by every iteration, so j gives each callback
                // its own index. If i were captured, every callback would see the final value.
                int j = i;
                FB.API("/"+requestData["data"][i]["user"]["id"].str+"/picture", HttpMethod.GET, delegate (IGraphResult result) { ScorePictureCallback(result, j); });
            }
        }
        else if (friendCount >= 11)
        {
            for (int i = 0; i < 10; i++)
            {
                friendsScores[i] = (int)requestData["data"][i]["score"].n;
                friendNames[i] = requestData["data"][i]["user"]["name"].str;
                int j = i;
                FB.API("/" + requestData["data"][i]["user"]["id"].str + "/picture", HttpMethod.GET, delegate (IGraphResult result) { ScorePictureCallback(result, j); });
            }
        }
    }

    public void ScorePictureCallback(IGraphResult result,int i)
    {
        // A failed request or one with no texture leaves that slot unchanged.
        if (result.Error == null && result.Texture != null)
        {
            friendPictures[i] = result.Texture;
        }
    }

    private void AnalyzeRequestDataAndCreateMessages(JSONObject requestData)
    {
        
    }


    //ProfilPictures
    public void ChangeAvatarTexture()
    {
        // The saved picture is used only while logged in and only if the file exists; otherwise
        // the placeholder is shown.
        if (FB.IsLoggedIn && File.Exists(Application.persistentDataPath + "/profilePicture.png"))
        {
            var path = Application.persistentDataPath + "/profilePicture.png";
            byte[] fileData = File.ReadAllBytes(path);
            // The starting size does not matter, because LoadImage resizes the texture to match
            // the PNG.
            Texture2D tex = new Texture2D(122, 122);
            tex.LoadImage(fileData);
            profilePictureRawImage.texture = tex;
            // The texture being replaced is destroyed first, so each reload does not leave an
            // unused texture behind.
            Destroy(picture);
            picture = tex;
        }
        else
        {
            SetDefaultAvatarTexture();
        }
    }

    public void SetDefaultAvatarTexture()
    {
        profilePictureRawImage.texture = girlAvatarPlaceHolder;
    }
}
