using UnityEngine;

/// <summary>
/// Builds one level template from literal values and writes it to level_temp.json on start.
/// </summary>
public class LevelConfig : MonoBehaviour {
    public static int maxLevel = 50;
	public static int currentLevel = 60;
    public const int MODE_NORMAL = 0;
    public const int MODE_AUTO = 1;
    public const int MODE_QUICK = 2;

    public const int TYPE_WALL_TOWER = 1;
    public const int TYPE_TROOP_ENEMY = 2;

	void Start () {
        // Arguments are positional; their order must match LevelLoader.CreateLevel exactly.
        LevelData levelData = LevelLoader.CreateLevel(
            20, // Level
            0, // Na
            MODE_AUTO, // Mode Auto
            250, // Difficulty
            20, // Column
            7, // Row
            "Hill", // Background
            false, // Extend column
            true, // Enable Farming
            500, // Farm Food
            600, // Farm Gold
            0f, // Percent Quickfight,
            0f, // Percent UpMeat,
            0f, // Percent DownMeat,
            0f, // Percent UpGold
            new string[] { //       Type
                "Auto mode",      // 0
            },
            new float[] { //        Max time respawn
                1.2f,
            },
            new int[] { //       Top row
                0,
                3
            },
            new int[] { //       Middle row
                3,
                3
            },
            new int[] { //       Bottom row
                4,
                1
            },
            new int[] { //       Respawn time
                3,
                3,
            },
            new int[] {  //       Wolf id
                11,
                14,
                16,
                34
            },
            new float[] { //        Max time respawn
                5.74f,
                6.10f,
                6.36f,
                3.57f,
            },
            new float[] { //        Time boss time
                0.9f,
                0.9f,
                0.7f,
                0.8f,
            },
            new int[] { // Boss
                5,
                6
            },
            new int[] { // type boss
                3,
                4
            },
			#region wallPart1
            new int[] { //       Index
            },
            new int[] { //       Type
            },
            new int[] { //       Hp
            },
            0f, //      Time start
			new int[] { //       Index
            },
            new int[] { //       Type
            },
            new int[] { //       Hp
            },
            0f, //      Time start
			new int[] { //       Index
            },
            new int[] { //       Type
            },
            new int[] { //       Hp
            },
            0f, //      Time start
			new int[] { //       Index
            },
            new int[] { //       Type
            },
            new int[] { //       Hp
            },
            0f, //      Time start
			new int[] { //       Index
            },
            new int[] { //       Type
            },
            new int[] { //       Hp
            },
            0f, //      Time start
			new int[] { //       Index
            },
            new int[] { //       Type
            },
            new int[] { //       Hp
            },
            0f, //      Time start
			#endregion
			#region wallPart2
			new int[] { //       Index
            },
            new int[] { //       Type
            },
            new int[] { //       Hp
            },
            0f, //      Time start
			new int[] { //       Index
            },
            new int[] { //       Type
            },
            new int[] { //       Hp
            },
            0f, //      Time start
			new int[] { //       Index
             },
             new int[] { //       Type
             },
             new int[] { //       Hp
            },
            new float[] { //      Time start
            },
            new float[] {
            }
		#endregion
            );
            

            // Writes the template file each time this component starts; loading is unaffected.
            LevelLoader.ExportData("level_temp.json", levelData);
	}
		
	void Update () {
		
	}
}
