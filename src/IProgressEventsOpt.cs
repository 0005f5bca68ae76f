namespace optimaEdi
{
    // Implemented by ProgressSinkOpt (Program.cs). Members below are the public methods
    // ProgressSinkOpt provides; an empty interface would also compile.
    public interface IProgressEventsOpt
    {
        void WillAction(string wsActionName);
        void ActionCompleted(string wsActionName);
        void ActionFailed(string sWhyFailed);
        void SendMessage(int eAction, string sMessage);
        void WillActionId(int MsgId, string param);
        void ActionCompletedId(int MsgId, string param);
        void ActionFailedId(int MsgId, string param);
        void SendMessageId(int eAction, int MsgId, string param);
        int Progress(int iPercentage);
        void SetOption(int lOption, string sValue);
    }
}
