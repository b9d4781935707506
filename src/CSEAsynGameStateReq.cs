using System;

class CSEAsynGameStateReq : MessageOutExt
{
    public CSEAsynGameStateReq(String gameStateJson, String userName, String imei, int jsonVersion)
    {
        this.tag = 19;
        this.writeHeader();
        this.writeUTF(gameStateJson);
        this.writeUTF(userName);
        this.writeUTF(imei);
        this.writeInt(jsonVersion);
    }
}
