/*
 * Nickname entry for a new account. Click_OK checks the nickname locally for length and filtered
 * words, then asks the server whether it is available. If it is, a confirmation dialog is shown.
 * Confirming sends an initial-data request with the nickname. On success it closes this screen and
 * continues to the main flow. Any server rejection clears the input, and ESC cancels the whole
 * login.
 */
using UnityEngine;

public class NicknameUI : UIBase
{
    [SerializeField] private UIInput    inputNickname;
    
    public override void Open()
    {
        base.Open();
        inputNickname.value = string.Empty;
    }

    public override void Event_ESC()
    {
        // The login is cancelled before the screen closes, so backing out ends the login attempt.
        MonoSingleton<LoginManager>.Instance.LoginCancel();
        base.Event_ESC();
    }

    public void Click_OK()
    {
        string nickname = inputNickname.value;
        if(string.IsNullOrEmpty(nickname))
        {
            return;
        }
        
        // 조건 체크
        bool errorCondition = string.IsNullOrEmpty(nickname) || nickname.Length <= 2 || FilterIDTable.IsFilter(nickname);
        
        if(errorCondition)
        {
            // 금지단어 등록 시 메세지
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eError_Filter_Nickname, 2f);
            return;
        }

        // 닉네임 유효성 체크
        NicknameCheckPacket packet = new NicknameCheckPacket(nickname);

        MonoSingleton<NetworkManager>.Instance.Send(packet, (rPacket) =>
            {
                NicknameCheckPacket recvPacket = new NicknameCheckPacket(rPacket);

                // Status(0 : 사용가능, 1 : 사용불가)
                if(recvPacket.ErrorCode == 0 && recvPacket.Status == 0)
                {
                    // 중복 체크 되지 않은 닉네임
                    MonoSingleton<UIManager>.Instance.ShowDialog(MessageManager.GetMessage(MessageID.eConfirmNickName, nickname), Confirm_Nickname, true);
                }
                else
                {
                    inputNickname.value = string.Empty;
                }
            }
        );
    }

    private void Confirm_Nickname(bool ok)
    {
        if(ok)
        {
            // 초기 데이터 요청
            InitDataPacket initPacket = new InitDataPacket(inputNickname.value);
            MonoSingleton<NetworkManager>.Instance.Send(initPacket, (packet) =>
                {
                    InitDataPacket recvPacket = new InitDataPacket(packet);

                    if(recvPacket.ErrorCode == 0)
                    {
                        // The screen closes before Req_Main moves on. On an error the screen stays
                        // open with the input cleared.
                        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.NicknameUI);

                        MonoSingleton<LoginManager>.Instance.Req_Main();
                    }
                    else
                    {
                        inputNickname.value = string.Empty;
                    }
                }
            );
        }
    }
}
