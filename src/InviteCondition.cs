using Amazon.DynamoDBv2.DataModel;
using UnityEngine;

/// <summary>
/// Stored in the DynamoDB table InviteCondition and keyed by InviteCode alone, so each code has
/// exactly one item.
/// </summary>
[DynamoDBTable("InviteCondition")]
public class InviteCondition
{
    /// <summary>
    /// アプリごとの招待コード
    /// </summary>
    [DynamoDBHashKey()]    // Hash key.
    public string InviteCode { get; set; }

    /// <summary>
    /// 登録完了数
    /// </summary>
    [DynamoDBProperty()]
    public int InputCount { get; set; }

    /// <summary>
    /// 生成日
    /// </summary>
    [DynamoDBProperty()]
    public long CreateDate { get; set; }

    /// <summary>
    /// 最終更新日
    /// </summary>
    [DynamoDBProperty()]
    public long UpdateDate { get; set; }
}
