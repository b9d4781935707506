class CSEInviteFriendReq : MessageOutExt
{
    public CSEInviteFriendReq(int numberFriend)
    {
        this.tag = 18;
        this.writeHeader();
        this.writeInt(numberFriend);
    }
}
