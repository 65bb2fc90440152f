/// <summary>
/// Data that SaveGameManager writes out and reads back under the key it was registered with.
/// </summary>
public interface ISaveData
{
    object GetData();
    void SetData(string data);
}
