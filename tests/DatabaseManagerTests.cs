/*
 * Checks that DatabaseManager builds a new object on each lookup, so an edit to one result does
 * not show in the next one, and that unknown codes give null from TestGetir2 and an id of -1 from
 * TestTypeGetir.
 */
using Xunit;

public class DatabaseManagerTests : Ortam
{
    [Fact]
    public void HerSorguYeniNesneVerirBilinmeyenKodlarBos()
    {
        DatabaseManager db = new DatabaseManager();
        Test test = db.TestGetir2("12");
        test.testFMT.ALANLAR[0].OKUNAN_DEGER += "A";
        Assert.Equal(string.Empty, db.TestGetir2("12").testFMT.ALANLAR[0].OKUNAN_DEGER);
        Assert.Equal(5, test.testBolumler.Bolumlerim.Count);
        Assert.Equal("3+4", test.testBolumler.Bolumlerim[3].bolumCevapFormulu);
        Assert.NotSame(db.TestTypeGetir("00110").alan, db.TestTypeGetir("00110").alan);
        Assert.Equal(2, db.TestTypeGetir("00110").formTipi);

        Assert.Null(db.TestGetir2("0000"));
        Assert.Equal(-1, db.TestTypeGetir("11111").id);
    }
}
