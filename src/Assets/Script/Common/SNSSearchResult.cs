/// <summary>
/// Search outcomes: Success, Duplicated, two failure kinds, or NoSelect; Success is zero.
/// </summary>
public enum SNSSearchResult
{
    Success,
    Duplicated,
    FailedResultOver,
    FailedNoResult,
    NoSelect
}
