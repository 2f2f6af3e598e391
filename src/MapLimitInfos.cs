/*
 * Holds a map's parsed limit entries, one LimitInfo with parameters per limit type.
 */
using System.Collections.Generic;

public class MapLimitInfos
{
    //类型/数据
    public Dictionary<EnumLimitType, LimitInfo> LimitDataDic = new Dictionary<EnumLimitType, LimitInfo>();
}

public class LimitInfo
{
    public EnumLimitType LimitType;
    public List<Fix64> LimitPara = new List<Fix64>();
}
