/*
 * Chat input panel. On initialization it hooks submit and deselect on the input field, focuses the
 * field and starts text input. Submitting forwards the text through the message sender set by
 * SetMessageSender, and both submit and deselect close the panel through CloseWindow.
 */
using TMPro;
using UnityEngine;
using Utilities.Localization;

namespace GalroLio.GUI {
  [GUIElement(Type = ElementType.Panel)]
  public class ChatPanel : GUIPanel {
    [Header("ChatPanel")]
    public TMP_InputField ChatInput = null;

    private MessageSender _msgSender;

    public override string GetPanelName() {
      return Localizer.Instance["TITLE_ChatInput"];
    }

    protected override void Initialize_Impl(GameAssetDB assetDB) {
      ChatInput.onSubmit.AddListener(OnSubmit);
      ChatInput.onDeselect.AddListener(OnDeselect);
      ChatInput.ActivateInputField();
      StartTextInput();
    }

    public void SetMessageSender(MessageSender msgSender) {
      _msgSender = msgSender;
    }

    private void OnSubmit(string chatText) {
      // Empty text or a missing sender skips sending, but the panel still closes.
      if (_msgSender != null && !string.IsNullOrEmpty(chatText)) {
        _msgSender.SendChatMessage(chatText);
      }
      CloseWindow();
    }

    private void OnDeselect(string chatText) {
      CloseWindow();
    }

    private void CloseWindow() {
      ChatInput.onSubmit.RemoveAllListeners();
      ChatInput.onEndEdit.RemoveAllListeners();
      EndTextInput();
      Close();
    }
  }
}
