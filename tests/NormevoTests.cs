/*
 * Points Setting.BaseUrl at a folder as a file URI and sends a RequestDemo1. It checks that the
 * callback receives the same Responce object the request keeps, and that the status, the parsed
 * fields or the Exception match what the folder holds.
 */
using System;
using System.IO;
using NORMEVO;
using UnityEngine;
using Xunit;

public class NormevoTests : Ortam
{
    static RequestDemo1 Gonder(string klasor)
    {
        // The trailing slash makes the folder itself the base URI, so relative request paths
        // resolve inside it instead of replacing its last segment.
        Setting.BaseUrl = new Uri(klasor + "/").AbsoluteUri;
        RequestDemo1 istek = Ekran<RequestDemo1>();
        ResponceDemo1 gelen = null;
        istek.Send("7", (r, cevap) => gelen = cevap);
        Player.Settle();
        Assert.Same(istek.Responce, gelen);
        return istek;
    }

    [Fact]
    public void JsonCevabiOkunur()
    {
        RequestDemo1 istek = Gonder(Path.Combine(AppContext.BaseDirectory, "NORMEVO", "Demo", "Server"));
        Assert.Equal(RequestStatus.OK, istek.Status);
        Assert.Equal(1024, istek.Responce.user_id);
        Assert.Equal(0.75f, istek.Responce.power_ratio);
        Assert.Equal(new[] { 10, 20, 30 }, istek.Responce.game_data.parameter);
    }

    [Fact]
    public void EksikDosyaVeBozukJsonHataVerir()
    {
        string klasor = Directory.CreateTempSubdirectory("normevo").FullName;
        RequestDemo1 istek = Gonder(klasor);
        Assert.Equal(RequestStatus.Error, istek.Status);
        Assert.Null(istek.Responce);

        // The empty folder has no Demo1.json. The truncated JSON written here must then fail to
        // parse and leave an Exception on the request.
        File.WriteAllText(Path.Combine(klasor, "Demo1.json"), "{ \"user_id\": ");
        istek = Gonder(klasor);
        Assert.Equal(RequestStatus.Error, istek.Status);
        Assert.NotNull(istek.Exception);
        Assert.Null(istek.Responce);
    }
}
