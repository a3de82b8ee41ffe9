using LitJson;
using UnityEngine;

/// <summary>
/// Reads the app's tests and form types from Resources/VeriTabani.json. Like a database query, each
/// call builds new objects, so what one scan writes into them never reaches the next.
/// </summary>
public class DatabaseManager
{
    JsonData VeriTabani()
    {
        return JsonMapper.ToObject(Resources.Load<TextAsset>("VeriTabani").text);
    }

    public Test TestGetir2(string testKodu)
    {
        foreach (JsonData test in VeriTabani()["testler"])
        {
            if ((string)test["testKodu"] == testKodu)
            {
                return JsonMapper.ToObject<Test>(test.ToJson());
            }
        }
        return null;
    }

    public TestType TestTypeGetir(string kod)
    {
        JsonData formTipleri = VeriTabani()["formTipleri"];
        if (!formTipleri.ContainsKey(kod))
        {
            return new TestType();
        }
        return JsonMapper.ToObject<TestType>(formTipleri[kod].ToJson());
    }
}
