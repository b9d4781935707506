/*
 * Builds the CSE_HOL_LEVEL_COMPLETE_REQ request and lets its fields be kept as a JSON string and
 * rebuilt later. SaveJson writes the values under fixed keys through GameSharePref.SaveRequest.
 * Parse reads the same keys back and calls the constructor, so the header is written when Parse
 * runs, not when SaveJson ran.
 */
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
		// The time is the only 8-byte field; every other payload field is a 4-byte int.
		this.writeLong(timeInMilisecond);
		this.writeInt(taskData1);
		this.writeInt(taskData2);
	}

	public static void SaveJson(int level, int currentGems, int currentCoins, int stars,long timeInMilisecond,int taskData1,int taskData2){
			// All values are numbers, so they go in unquoted; level 3 and gems 10 give {"tag" :
			// <tag>,"level" : 3,"gems" : 10, and so on.
			string json = "{\"tag\" : "+MessageExtTags.CSE_HOL_LEVEL_COMPLETE_REQ
			+",\"level\" : "+level
			+",\"gems\" : "+currentGems
			+",\"coins\" : "+currentCoins
			+",\"stars\" : "+stars
			+",\"time\" : "+timeInMilisecond
			+",\"task1\" : "+taskData1
			+",\"task2\" : "+taskData2
			+"}";
			GameSharePref.SaveRequest(json);
	}

	public static CSELevelCompleteReq Parse(string json){
		// The keys must match those SaveJson writes. The "tag" key is written but not read here,
		// and a missing key throws from the dictionary indexer.
		Dictionary<string,object> values = JsonReader.Deserialize<Dictionary<string,object>>(json);
		int level = (int)values["level"];
		int currentGems = (int)values["gems"];
		int currentCoins= (int)values["coins"];
		int stars = (int)values["stars"];
		int time = (int)values["time"];
		int task1 = (int)values["task1"];
		int task2 = (int)values["task2"];
		return new CSELevelCompleteReq(level,currentGems,currentCoins,stars,time,task1,task2);
	}
}
