/*
 * Holds the leaderboard as an array sorted highest first and saves it as JSON, a "table" list of
 * name and count pairs, through LitJson. AddScore appends the new entry marked isLast, sorts it in
 * with a descending comparer and cuts the array to tableMaxLength. IsHitToTop predicts whether a
 * value would make the table. The isLast mark is not saved, and Load clears it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;

/// <summary>
/// Таблица очков для лидерборда.
/// </summary>
public class ScoresTable : ScriptableObject
{   
    /// <summary>
    /// Serializable so the entries can be stored in the ScriptableObject's array.
    /// </summary>
    [Serializable]
    public sealed class ScoreItem
    {
        [Stone.Info("Количество очков", "")]
        public int count;
        
        [Stone.Info("Имя", "")]
        public string name = string.Empty;
        
        /// <summary>
        /// Marks the entry added by the latest AddScore; GetSaveData leaves it out and Load sets it
        /// false.
        /// </summary>
        public bool isLast;
        
        public Dictionary<string, object> GetSaveData()
        {
            Dictionary<string, object> result;
            
            result = new Dictionary<string, object>();
            result.Add("name", name);
            result.Add("count", count);

            return result;
        }
        
        public void Load(JsonData jsonData)
        {
            name = (string)jsonData["name"];
            count = (int)jsonData["count"];
        }
    }
    
    public ScoreItem[] table;
    public int tableMaxLength = 10;       
    
    public void Save(string filePath)
    {
        Dictionary<string, object> fileDataDictionary;
        Dictionary<string, object>[] table_array;
        
        fileDataDictionary = new Dictionary<string, object>();
        table_array = new Dictionary<string, object>[table.Length];
        
        for(int i = 0; i < table.Length; i++)
        {
            ScoresTable.ScoreItem scoreItem;
            
            scoreItem = table[i];

            table_array[i] = scoreItem.GetSaveData();
        }
        
        fileDataDictionary.Add("table", table_array);

        string json = JsonMapper.ToJson (fileDataDictionary);
        File.WriteAllText(filePath, json);
    }
	
    /// <summary>
    /// A missing file leaves an empty, non-null array, so AddScore and IsHitToTop can read Length.
    /// </summary>
    public void Load(string filePath)
    {
        if (File.Exists(filePath) == true)
        {
            string json;
            JsonData data;
            
            json = File.ReadAllText(filePath);
            data = JsonMapper.ToObject(json);
            
            table = new ScoreItem[data["table"].Count];
                    
            for(int i = 0; i < data["table"].Count; i++)
            {
                table[i] = new ScoreItem();
                table[i].Load(data["table"][i]);
                table[i].isLast = false;
            }

        }
        else
        {
            table = new ScoreItem[0];
        }
    }
    
    public void AddScore(string playerName, int count)
    {
        ScoreItem[] extraTable;
        int index;
        
        // The copy has one extra slot for the new entry; older entries lose their isLast mark as
        // they are copied.
        extraTable = new ScoreItem[table.Length + 1];
		index = 0;
        
        foreach(ScoreItem item in table)
        {
            item.isLast = false;
            extraTable[index] = item;
            index++;
        }
        
        ScoreItem scoreItem;
        
        scoreItem = new ScoreItem();
        scoreItem.count = count;
        scoreItem.name = playerName;
        scoreItem.isLast = true;
        
        extraTable[table.Length] = scoreItem;
                
        IComparer myComparer = new ScoreTableReverserClass();
        // Array.Sort does not keep the order of equal counts, so a new score that ties the lowest
        // kept entry may be kept or dropped.
        Array.Sort(extraTable, myComparer);
                
        int actualLength = extraTable.Length;
        
        // A full table of 10 plus the new entry makes 11; only the first 10 after sorting are
        // kept, so the lowest falls off.
        if (actualLength > tableMaxLength)
        {
            actualLength = tableMaxLength;
        }
        
        table = new ScoreItem[actualLength];
        
        for(int i = 0; i < actualLength; i++)
        {
            table[i] = extraTable[i];
        }
    }
    
    /// <summary>
    /// Входит ли это значение в ТОП таблицы очков.
    /// 0 - первое место
    /// 10 - последнее место
    /// -2 - не входит в ТОП
    /// </summary>
    /// <returns></returns>
    public int IsHitToTop(int value)
    {
        // Returns 0 if the table is empty or the value beats the current top; a tie with the top
        // does not count.
        if (table.Length > 0)
        {
            int firstCount;
            
            firstCount = table[0].count;
            
            if (firstCount < value)
            {
                return 0;
            }
        }
        else
        {
            return 0;
        }
        
        // Any value fits a table that isn't full yet; the 10 returned is fixed and does not follow
        // tableMaxLength.
        if (table.Length < tableMaxLength)
        {
            return 10;
        }

        int lastCount;
            
        lastCount = table[table.Length - 1].count;
        
        // In a full table whose last count is 100, a value of 100 gives -2, because it must be
        // strictly higher.
        if (lastCount < value)
        {
            return 10;
        }
        
        return -2;
    }

    public class ScoreTableReverserClass : IComparer
    {
        /// <summary>
        /// Sorts in descending order: x comes first (-1) when its count is higher, and equal counts
        /// compare as 0.
        /// </summary>
        int IComparer.Compare(object x, object y)
        {
            ScoreItem scoreItem1;
            ScoreItem scoreItem2;
            
            scoreItem1 = (ScoreItem)x;
            scoreItem2 = (ScoreItem)y;
            
            if (scoreItem1.count > scoreItem2.count)
            {
                return -1;
            }
            else if (scoreItem1.count < scoreItem2.count)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
}
