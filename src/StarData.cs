/*
 * A serializable, editor-set record of one star task: id, description, value, icon, handler prefab
 * and type.
 */
using UnityEngine;

[System.Serializable]
public class StarData {
    //--- Adjust in Editor ---//
    public int taskId;
    public string description;
    public float data;
    public string iconName;
    
    public ItemTaskHandler taskPref;
    public enum TaskType { 
        Success,
        Fail
    }
    public TaskType type;
}
