/// <summary>
/// A form type: the field that holds the test number and which grid (formTipi) reads the form.
/// An id of -1 means no such form type.
/// </summary>
public class TestType
{
    public int id = -1;
    public Alan alan;
    public int formTipi;
}
