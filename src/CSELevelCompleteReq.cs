using System.Collections.Generic;
using RenbeDor;
using JsonFx.Json;

public class CSELevelCompleteReq:MessageOutExt
{
	public CSELevelCompleteReq(int level, int currentGems, int currentCoins, int stars,long timeInMilisecond,int taskData1,int taskData2)
	{
		this.tag = MessageExtTags.CSE_HOL_LEVEL_COMPLETE_REQ;
		this.writeHeader();
		this.writeInt(level);
		this.writeInt(currentGems);
		this.writeInt(currentCoins);		
		this.writeInt(stars);
		this.writeLong(timeInMilisecond);
		this.writeInt(taskData1);
		this.writeInt(taskData2);
	}

	public static void SaveJson(int level, int currentGems, int currentCoins, int stars,long timeInMilisecond,int taskData1,int taskData2){
			string pingStr = "{\"tag\" : "+MessageExtTags.CSE_HOL_LEVEL_COMPLETE_REQ
			+",\"level\" : "+level
			+",\"gems\" : "+currentGems
			+",\"coins\" : "+currentCoins
			+",\"stars\" : "+stars
			+",\"time\" : "+timeInMilisecond
			+",\"task1\" : "+taskData1
			+",\"task2\" : "+taskData2
			+"}";
			GameSharePref.SaveRequest(pingStr);
	}

	public static CSELevelCompleteReq Parse(string json){
		Dictionary<string,object> e = JsonReader.Deserialize<Dictionary<string,object>>(json);
		int level = (int)e["level"];
		int currentGems = (int)e["gems"];
		int currentCoins= (int)e["coins"];
		int stars = (int)e["stars"];
		int time = (int)e["time"];
		int task1 = (int)e["task1"];
		int task2 = (int)e["task2"];
		return new CSELevelCompleteReq(level,currentGems,currentCoins,stars,time,task1,task2);
	}
}
