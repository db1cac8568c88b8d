// The online, friends and LAN screens inside the UIRoot prefab: the bet rooms, the Photon room
// options and lobby, the LAN options and lobby, play with friends (with the Facebook friends list),
// the friend-request popup and the challenge popup.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the bet rooms, the Photon and LAN options and lobbies, play with friends and the two
    /// popups, and hands them to MainUIManager through its fields. The class keeps no state of its
    /// own.
    /// </summary>
    public static class OnlineScreens
    {
        /// <summary>
        /// root is the UIRoot template's transform, so every screen built here becomes a direct
        /// child of it. Screens wrapped in SceneKit.Hidden start inactive. ui must already exist,
        /// because each step writes into its fields.
        /// </summary>
        public static void Build(Transform root, MainUIManager ui)
        {
            // The chained assignment stores one PanelBet reference in both fields, so
            // multiplayerBetRoomPanel and betSelectionView are the same object and not two panels.
            ui.multiplayerBetRoomPanel = ui.betSelectionView = BetRooms(root);
            ui.onlineGameOptionView = SceneKit.Hidden(SceneKit.UI<OnlineGameOptionsView>("OnlineGameOptionsView", root));
            // The name field is a child of the options view, so it shows and hides with that view.
            ui.onlineGameOptionView.playerName_InputFieds = SceneKit.UI<InputField>("PlayerName", ui.onlineGameOptionView.transform);
            // The button runs its two listeners in the order they were added: first the view's
            // OnClose, then the lambda that enables RandomCreateJoinRoom and starts the network
            // game. The lambda reads RandomCreateJoinRoom.instance only when the button is
            // clicked, not while this template is built.
            Button random = SceneKit.UI<Button>("RandomMatchButton", ui.onlineGameOptionView.transform);
            random.onClick.AddListener(ui.onlineGameOptionView.OnClose);
            random.onClick.AddListener(() => { RandomCreateJoinRoom.instance.enabled = true; RandomCreateJoinRoom.instance.StartNetworkGame(); });
            ui.onlineGameJoiningView = OnlineLobby(root);
            // The LAN screens fill MainUIManager's offline fields: LanOptions for the options and
            // LanLobby for the joining view.
            ui.offlineGameOptionView = LanOptions(root);
            ui.offlineGameJoiningView = LanLobby(root);
            ui.panelPlayWithfriend = PlayWithFriends(root);
            ui.requestPopup = RequestPopup(root);
            // Challenger returns nothing, so no field of ui holds it. The view lives only in the
            // hierarchy under root, with its buttons already wired to its own methods.
            Challenger(root);
        }

        // The carousel of bet rooms: one card per room of the remote config.
        static PanelBet BetRooms(Transform root)
        {
            // The panel starts hidden. Each AnimationCurve.EaseInOut call makes a separate
            // ease-in-out curve from (0,0) to (1,1), so the three curve fields do not share one
            // instance.
            PanelBet panel = SceneKit.Hidden(SceneKit.UI<PanelBet>("PanelBet", root));
            panel.betItemContainer = SceneKit.UI<RectTransform>("BetItems", panel.transform);
            panel.motionCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            panel.mainScaleCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            panel.scaleCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            // The fill lambda runs when SceneKit.Prefab builds the card template. It adds
            // BetCardItem and gives the card five Text children, for the room name, the bet and
            // the three win amounts.
            panel.betPrefab = SceneKit.Prefab("BetCard", g =>
            {
                BetCardItem card = g.AddComponent<BetCardItem>();
                card.roomName = SceneKit.UI<Text>("RoomName", g.transform);
                card.betAmount = SceneKit.UI<Text>("BetAmount", g.transform);
                card.winAmount = SceneKit.UI<Text>("WinAmount", g.transform);
                card.winGems = SceneKit.UI<Text>("WinGems", g.transform);
                card.winXP = SceneKit.UI<Text>("WinXP", g.transform);
            });
            return panel;
        }

        // A lobby's player row: its number and name.
        static GameObject PlayerItem()
        {
            // Each call builds a new template, so the online and LAN lobbies get separate row
            // prefabs of the same shape rather than sharing one.
            return SceneKit.Prefab("PlayerItem", g =>
            {
                OfflinePlayerListItem item = g.AddComponent<OfflinePlayerListItem>();
                item.playerNo_Text = SceneKit.UI<Text>("PlayerNo", g.transform);
                item.playerName_Text = SceneKit.UI<Text>("PlayerName", g.transform);
            });
        }

        /// <summary>
        /// The lobby has the same shape as LanLobby, but with OnlineGameJoiningView. The start
        /// button's click goes straight to view.StartGame, and the view keeps the button's
        /// GameObject, not the Button component.
        /// </summary>
        static OnlineGameJoiningView OnlineLobby(Transform root)
        {
            OnlineGameJoiningView view = SceneKit.Hidden(SceneKit.UI<OnlineGameJoiningView>("OnlineGameJoiningView", root));
            view.playerItem = PlayerItem();
            view.playerItemParent = SceneKit.UI<RectTransform>("Players", view.transform);
            Button start = SceneKit.UI<Button>("StartGameButton", view.transform);
            start.onClick.AddListener(view.StartGame);
            view.startGameButton = start.gameObject;
            return view;
        }

        // The LAN options, with the list of the games found.
        static OfflineGameOptionsView LanOptions(Transform root)
        {
            OfflineGameOptionsView view = SceneKit.Hidden(SceneKit.UI<OfflineGameOptionsView>("OfflineGameOptionsView", root));
            view.playerName_InputFieds = SceneKit.UI<InputField>("PlayerName", view.transform);
            // The server list is not hidden itself, so it shows whenever the options view does.
            // The ServerItem template carries only its component and no child widgets.
            PanelServerList servers = SceneKit.UI<PanelServerList>("PanelServerList", view.transform);
            servers.serverListParent = SceneKit.UI<RectTransform>("Servers", servers.transform);
            servers.serverListItem = SceneKit.Prefab("ServerItem", g => g.AddComponent<ServerItem>());
            return view;
        }

        /// <summary>
        /// This lobby matches OnlineLobby except for the view type, and it gets its own PlayerItem
        /// template.
        /// </summary>
        static OfflineGameJoiningView LanLobby(Transform root)
        {
            OfflineGameJoiningView view = SceneKit.Hidden(SceneKit.UI<OfflineGameJoiningView>("OfflineGameJoiningView", root));
            view.playerItem = PlayerItem();
            view.playerItemParent = SceneKit.UI<RectTransform>("Players", view.transform);
            Button start = SceneKit.UI<Button>("StartGameButton", view.transform);
            start.onClick.AddListener(view.StartGame);
            view.startGameButton = start.gameObject;
            return view;
        }

        // Play with friends: the online friends to challenge, and the Facebook friends list with
        // their chat status and invites.
        static PlayWithFriend PlayWithFriends(Transform root)
        {
            // Inside the panel, only serverErrorPanel starts hidden. Both Facebook buttons start
            // active, and the panel stores their GameObjects rather than the Buttons.
            PlayWithFriend panel = SceneKit.Hidden(SceneKit.UI<PlayWithFriend>("PlayWithFriend", root));
            panel.bottomText = SceneKit.UI<Text>("BottomText", panel.transform);
            panel.facebookButton = SceneKit.UI<Button>("FacebookButton", panel.transform).gameObject;
            panel.facebookButtonConnected = SceneKit.UI<Button>("FacebookConnected", panel.transform).gameObject;
            panel.container = SceneKit.UI<RectTransform>("OnlineFriends", panel.transform);
            panel.serverErrorPanel = SceneKit.Hidden(SceneKit.UI<RectTransform>("ServerError", panel.transform)).gameObject;
            // Each challenge row wires its button to that row's own OnChallange, so a click acts
            // on the row it sits in.
            panel.friendPrefab = SceneKit.Prefab("FriendChallenge", g =>
            {
                FacebookFriendChallange row = g.AddComponent<FacebookFriendChallange>();
                row.playerName = SceneKit.UI<Text>("Name", g.transform);
                row.playerImage = SceneKit.UI<RawImage>("Picture", g.transform);
                row.status = SceneKit.UI<Text>("Status", g.transform);
                row.challengeButton = SceneKit.UI<Button>("ChallengeButton", g.transform);
                row.challengeButton.onClick.AddListener(row.OnChallange);
            });

            // The friends view is a child of the panel and is not hidden itself. listContent is
            // created under the ScrollRect's object, so the friend rows are placed inside the
            // scroll area.
            FacebookFriendsView friends = SceneKit.UI<FacebookFriendsView>("FacebookFriendsView", panel.transform);
            friends.scrollBar = SceneKit.UI<ScrollRect>("Scroll", friends.transform);
            friends.listContent = SceneKit.UI<RectTransform>("FriendsList", friends.scrollBar.transform);
            friends.searchFriendInput = SceneKit.UI<InputField>("Search", friends.transform);
            // fbItems starts as an empty list rather than null.
            friends.fbItems = new List<FBFriendItem>();
            friends.friendItem = SceneKit.Prefab("FriendItem", g =>
            {
                FBFriendItem item = g.AddComponent<FBFriendItem>();
                item.friendID = string.Empty;
                item.friendName_Text = SceneKit.UI<Text>("Name", g.transform);
                // The online-status image and both buttons are children of Content, while the name
                // text is not, so hiding Content hides the status and buttons but leaves the name
                // showing. The buttons are stored as GameObjects, and their clicks call the item's
                // OnChallange and OnInviteFriend.
                item.content = SceneKit.UI<RectTransform>("Content", g.transform).gameObject;
                item.onlineStatus = SceneKit.UI<Image>("OnlineStatus", item.content.transform);
                Button challenge = SceneKit.UI<Button>("ChallengeButton", item.content.transform);
                challenge.onClick.AddListener(item.OnChallange);
                item.challengeButton = challenge.gameObject;
                Button invite = SceneKit.UI<Button>("InviteButton", item.content.transform);
                invite.onClick.AddListener(item.OnInviteFriend);
                item.inviteButton = invite.gameObject;
            });
            return panel;
        }

        // The popup of a friend's play request over chat.
        static FriendRequestPopup RequestPopup(Transform root)
        {
            // The popup starts hidden, and its message and room-title texts are its own children.
            FriendRequestPopup popup = SceneKit.Hidden(SceneKit.UI<FriendRequestPopup>("FriendRequestPopup", root));
            popup.message_Text = SceneKit.UI<Text>("Message", popup.transform);
            popup.roomTitle_Text = SceneKit.UI<Text>("RoomTitle", popup.transform);
            return popup;
        }

        // Listens for a friend's challenge from the game server; its popup shows the challenger.
        static void Challenger(Transform root)
        {
            // The view object stays active; only its ChallengePopup child starts inactive. The
            // challenger text and the accept and decline buttons sit under that child, so they
            // show and hide together with it.
            ChallangerView view = SceneKit.UI<ChallangerView>("ChallangerView", root);
            view.parent = SceneKit.Hidden(SceneKit.UI<RectTransform>("ChallengePopup", view.transform)).gameObject;
            view.textForMessage = SceneKit.UI<Text>("Challenger", view.parent.transform);
            Button accept = SceneKit.UI<Button>("AcceptButton", view.parent.transform);
            accept.onClick.AddListener(view.OnAcceptRequest);
            Button decline = SceneKit.UI<Button>("DeclineButton", view.parent.transform);
            decline.onClick.AddListener(view.OnDeclainRequest);
        }
    }
}
