/*
 * Plain data holder pairing an id with a name, without behavior.
 */
using LitJson;

public class ScenarioObject
{
    public string id;
    public string name;
}
