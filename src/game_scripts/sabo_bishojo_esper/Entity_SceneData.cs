/*
 * A Unity ScriptableObject that holds data only: a list of named sheets, each with a list of Param
 * rows that Unity serializes, and no logic of its own.
 */
using System.Collections.Generic;
using UnityEngine;

/** シーン一覧(Resources/Database/SceneData): シーンID → シーンファイル名、デバッグ用の表示 */
public class Entity_SceneData : ScriptableObject
{
    public List<Sheet> sheets = new List<Sheet>();

    [System.Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    [System.Serializable]
    public class Param
    {
        public int ID;
        public string filename;
        public string scenename;
        public int order;
        public int debug_view;
    }
}
