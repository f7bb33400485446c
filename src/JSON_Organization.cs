/*
 * Holds a party of five creature ids and a detail record per id.
 */
using System.Collections.Generic;

/*
 * otogami_list各オトガミNoに対応するオトガミの各項目
 */
public class JSON_Organization
{
    public string[] otogami_list = new string[5];
    public Dictionary<string, API_Detail_info> detail_list = new Dictionary<string, API_Detail_info>();
}
