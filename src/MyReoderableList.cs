/// <summary>
///  An entry of the level list: the name of a level's scene
/// </summary>
[System.Serializable]
public class MyReoderableList
{
    public string stringvalue;

    public MyReoderableList(string stringvalue)
    {
        this.stringvalue = stringvalue;
    }
}
