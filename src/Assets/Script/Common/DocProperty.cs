namespace DocProperty
{
    /// <summary>
    /// ドキュメント(インベントリアイテム)のプロパティID
    /// </summary>
    public enum DocProperty
    {
        DocType = 3,
    }

    /// <summary>
    /// ドキュメントの種類(プロパティ DocType の値、SelrotecCommonFunc.GetDocType と同じ)
    /// </summary>
    public enum DocType
    {
        /// <summary>
        /// People and Diagram share 998, and SELROTEC and SELROTECList share 1004, so neither pair
        /// can be told apart by value.
        /// </summary>
        People = 998,
        Diagram = 998,
        SELROTEC = 1004,
        SELROTECList = 1004,
        Research = 1006,
        DataBase = 1007,
    }
}
