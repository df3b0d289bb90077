/// <summary>
/// Five zero-based steps, where value n stands for step n plus one of five.
/// </summary>
public enum ShouyiProgress
{
    First = 0,                  //1/5
    Second = 1,                 //2/5
    Third = 2,                  //3/5
    Fourth = 3,                 //4/5
    Fifth = 4,                  //5/5
}
