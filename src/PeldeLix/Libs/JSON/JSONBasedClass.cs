/*
 * Contract for types that load from and write to a JSONObject. It also returns a page index for an
 * optional key.
 */
namespace PeldeLix.Libs.JSON
{
    public interface JSONBasedClass
    {
        void Init(JSONObject json);

        JSONObject ToJSON();

        string GetPageIndex(string pageIndexKey = "");
    }
}
