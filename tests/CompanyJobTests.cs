using System;
using System.Linq;
using BackendStandIn;
using FlatBuffers;
using GalroLio;
using GalroLio.GUI;
using UnityEngine;
using Xunit;
using static Tests.StatePackets;
using MessageType = GalroLio.Backend.MessageType;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// The jobs on the player's company and on the player itself in a local session from the start,
    /// with the company, the player and its pet as the backend stand-in's world makes them.
    /// </summary>
    [Collection("Engine")]
    public class CompanyJobTests : PlayerRun
    {
        private SessionManager Playing()
        {
            // The way in is main menu, then the disclaimer dismissed, then the main game; the root
            // is kept in _root for the tests.
            _root = PlayerStart.ToMainMenu();
            PlayerStart.Type(">_disclaimerBoxButton");
            return PlayerStart.ToMainGame(_root);
        }

        private static long Balance(SessionManager session)
        {
            // Decodes the company's Account state blob from StateSync as a FlatBuffers
            // AccountState. The company ID comes from the player's synced data, so this needs a
            // running session.
            return engineflats.AccountState.GetRootAsAccountState(session.StateSync.GetStateOfObject(session.PlayerData.Value.CompanyID, StateType.Account)).Balance;
        }

        [Fact]
        public void AnApplicantHiredFromThePersonnelPanelBecomesAnEmployeeForItsPrice()
        {
            SessionManager session = Playing();
            PlayerStart.Type(">_employeesButton", ">_openPersonnelButton");
            var personnel = Fields.Get<GUIList<PersonnelListItem>>(Object.FindObjectOfType<PersonnelPanel>(), "_list");
            // The world's applicants, each for the game data's hiring price of 500.
            Assert.Equal(3, personnel.Count);

            // Clicks the button of the first applicant row.
            PlayerStart.Type(">_listContentRect/_listItemPrefab(Clone)/_button");
            // Hiring is asynchronous: the world answers with an Employee state, and the wait ends
            // once exactly one exists.
            PlayerStart.RunUntil(() => session.StateSync.GetStatesOfType(StateType.Employee).States.Count == 1);
            uint employee = session.StateSync.GetStatesOfType(StateType.Employee).States.Keys.Single();
            var panel = Object.FindObjectOfType<EmployeePanel>();
            PlayerStart.RunUntil(() => Fields.Get<TMPro.TMP_Text>(panel, "_employeeName").text == "Alex Berger");
            // The same object ID no longer carries an applicant state, so the applicant became the
            // employee rather than a new object being made.
            Assert.False(session.StateSync.HasObjectState(employee, StateType.ApplicantStateType));
            // The starting balance of 100000 minus the hiring price of 500 gives 99500.
            Assert.Equal(100000 - 500, Balance(session));
            var hired = engineflats.NotificationState.GetRootAsNotificationState(session.StateSync.GetStatesOfType(StateType.NotificationStateType).States.Values.Single());
            // The notification carries a string key for the localized text and one replacement
            // parameter holding the hired name.
            Assert.Equal(("NOTIF_Employee_Hired", "name:Alex Berger"), (hired.StringIdentifier, hired.ReplacementParameters(0)));
            // The personnel list drops the hired applicant, from 3 rows to 2.
            PlayerStart.RunUntil(() => personnel.Count == 2);
        }

        [Fact]
        public void ChatTextGoesToTheWorldWhichShowsItInABubbleOverThePlayer()
        {
            SessionManager session = Playing();
            // Return opens the chat field, then the text is typed. The assert reads the single
            // ChatMessage that _server recorded, decoded as a SendChatMessage.
            PlayerStart.Type("<Return>", "Hello :smile:");
            Assert.Equal("Hello :smile:", chatflats.SendChatMessage.GetRootAsSendChatMessage(_server.Messages(MessageType.ChatMessage).Single()).Message);
            // The Return that sent it closed the chat and opens no new one.
            Assert.Null(Object.FindObjectOfType<ChatPanel>());

            // The world's chat event: a bubble following the player, typing the text out, the emoji's code as its sprite.
            Func<BubbleText> said = () => Object.FindObjectsOfType<BubbleText>()
                .FirstOrDefault(text => text.GetComponent<TMPro.TextMeshProUGUI>().text == "Hello <sprite=\"icons_character_status\" name=\"smile\">  ");
            // Bubbles type their text out over several frames, so the wait runs until the fully
            // converted text, trailing spaces included, is on some bubble.
            PlayerStart.RunUntil(() => said() != null);
            // Assert.Same checks that the bubble follows the player's own transform.
            Assert.Same(session.Player.Object.transform, said().GetComponentInParent<Bubble>().GUIWorldPos.FollowTarget);
        }

        [Fact]
        public void TheProfilesPetStandsBesideThePlayerAndItsPanelRenamesItAndSwitchesItsFollowing()
        {
            SessionManager session = Playing();
            // The world's pet of the player, made what the profile says: its name and look.
            uint pet = engineflats.PetOwnerState.GetRootAsPetOwnerState(session.StateSync.GetStateOfObject(session.Player.ID, StateType.PetOwnerStateType)).PetEntity;
            PlayerStart.RunUntil(() => session.StateSync.HasObjectState(pet, StateType.PetStateType));
            var look = engineflats.PetState.GetRootAsPetState(session.StateSync.GetStateOfObject(pet, StateType.PetStateType));
            Assert.Equal("pets/lumo", look.AssetName);
            // The opposite of the pet's current behaviour, so the check works whichever one the
            // profile starts with: FollowOwner becomes StayPut, and anything else becomes
            // FollowOwner.
            var switched = look.Behaviour == engineflats.PetBehaviourState.FollowOwner ? engineflats.PetBehaviourState.StayPut : engineflats.PetBehaviourState.FollowOwner;
            PlayerStart.RunUntil(() => engineflats.NameState.GetRootAsNameState(session.StateSync.GetStateOfObject(pet, StateType.Name)).Name == "???");

            // The player walks off; a click on the pet, where it was beside the player, opens its panel.
            PlayerStart.Type("@5.5,5.5 click");
            // The walk is over once x is exactly 5.5, the middle of the clicked tile.
            PlayerStart.RunUntil(() => session.Player.Object.transform.position.x == 5.5f);
            PlayerStart.Type("@-1,0 click");
            var panel = Object.FindObjectOfType<PetPanel>();
            Assert.NotNull(panel);

            // Types the new name into the panel's name field, then clicks the follow switch. Each
            // change reaches the world separately and is waited for below.
            PlayerStart.Type(">_renameRecolorWidgetPrefab(Clone)/_nameInputField", "Rex", ">PetPanel(Clone)/_followSwitch");
            PlayerStart.RunUntil(() => engineflats.NameState.GetRootAsNameState(session.StateSync.GetStateOfObject(pet, StateType.Name)).Name == "Rex");
            PlayerStart.RunUntil(() => engineflats.PetState.GetRootAsPetState(session.StateSync.GetStateOfObject(pet, StateType.PetStateType)).Behaviour == switched);
            // Renaming and switching leave the pet's look unchanged.
            Assert.Equal("pets/lumo", engineflats.PetState.GetRootAsPetState(session.StateSync.GetStateOfObject(pet, StateType.PetStateType)).AssetName);
        }

        [Fact]
        public void AClickOnAStackInTheInventoryBarTakesItIntoTheHandAndAnotherPutsItBack()
        {
            SessionManager session = Playing();
            var bar = Fields.Get<InventoryBag>(Object.FindObjectsOfType<InventoryPanel>().Single(), "_inventoryBag");
            // The world's player carries eight empty slots; as a delivery would, five wood come into the first.
            Assert.Equal(8, bar.SlotCount);
            World world = _game.World;
            uint player = session.Player.ID;
            // Replaces the player's inventory with eight slots: slot 0 holds 5 of material 1 and
            // the other seven are empty.
            world.SetState(player, StateType.Inventory, Table(b => engineflats.InventoryState.CreateInventoryState(b,
                engineflats.InventoryState.CreateSlotsVector(b, Enumerable.Range(0, 8).Select(i => i == 0
                    ? engineflats.InventorySlot.CreateInventorySlot(b, 1 | 2, default, engineflats.InventorySlotContentType.Material, 1, 5)
                    : engineflats.InventorySlot.CreateInventorySlot(b, 1 | 2)).ToArray()))));
            // The world's change reaches the client only through this Publish, which the wait
            // below depends on.
            world.Publish(player, StateType.Inventory);
            // The amount text of the first slot view: "5" while the stack is there, empty once it
            // is gone.
            Func<string> first = () => Fields.Get<TMPro.TextMeshProUGUI>(bar.First(), "_amountText").text;
            PlayerStart.RunUntil(() => first() == "5");

            // The first click takes the whole stack into the hand: the slot's text empties and the
            // hand holds material 1 with amount 5.
            PlayerStart.Type(">_inventoryBag/InventorySlot(Clone)");
            PlayerStart.RunUntil(() => first() == "");
            var hand = engineflats.PlayerHandState.GetRootAsPlayerHandState(session.StateSync.GetStateOfObject(player, StateType.PlayerHandState)).Slot.Value;
            Assert.Equal((1, 5), (hand.ContentMaterialID, hand.ContentMaterialAmount));

            // A second click on the same slot puts the stack back and leaves the hand Empty.
            PlayerStart.Type(">_inventoryBag/InventorySlot(Clone)");
            PlayerStart.RunUntil(() => first() == "5");
            hand = engineflats.PlayerHandState.GetRootAsPlayerHandState(session.StateSync.GetStateOfObject(player, StateType.PlayerHandState)).Slot.Value;
            Assert.Equal(engineflats.InventorySlotContentType.Empty, hand.ContentType);
        }

        [Fact]
        public void TheResearchWindowStartsAProjectTheCompanyCanBegin()
        {
            SessionManager session = Playing();
            uint company = session.PlayerData.Value.CompanyID;
            // Opens the research window, picks the first project row and clicks its start button.
            PlayerStart.Type(">ButtonOpenResearchWindow", ">_rt/_itemPrefab(Clone)", ">_projectDetails/_startResearchButton");

            // The world's company researches the game data's project 1 (Motors), all five of its data to go.
            PlayerStart.RunUntil(() => engineflats.CurrentResearchProjectState.GetRootAsCurrentResearchProjectState(
                session.StateSync.GetStateOfObject(company, StateType.CurrentResearchProjectStateType)).CurrentResearchProject == 1);
            var details = Fields.Get<ResearchProjectDetails>(Object.FindObjectOfType<GlobalResearchPanel>(), "_projectDetails");
            // Once the project runs, the start button is hidden and the remaining points read 5.
            Assert.False(Fields.Get<GUIButton>(details, "_startResearchButton").gameObject.activeSelf);
            Assert.Equal("5", Fields.Get<TMPro.TMP_Text>(details, "_remainingResearchPointsText").text);
        }
    }
}
