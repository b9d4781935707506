/*
 * Builds a CSE_HOL_SEND_GAME_STATE_REQ request carrying the game state JSON, user name and imei as
 * strings, followed by the JSON version int.
 */
using System;

class CSEAsynGameStateReq : MessageOutExt
{
    public CSEAsynGameStateReq(String gameStateJson, String userName, String imei, int jsonVersion)
    {
        this.tag = MessageExtTags.CSE_HOL_SEND_GAME_STATE_REQ;
        this.writeHeader();
        this.writeUTF(gameStateJson);
        this.writeUTF(userName);
        this.writeUTF(imei);
        this.writeInt(jsonVersion);
    }
}
