/// <summary>
/// IAP 결재
/// </summary>
public class DesignShopIAP
{
    /// <summary>
    /// The numbers match the table column: 1 Google, 2 Apple, 3 OneStore. size is the count.
    /// </summary>
    public enum eMarketType
    {
        none = 0,
        Google,
        Apple,
        OneStore,
        size
    }

    /// <summary>
    /// 인덱스
    /// </summary>
    public int _id;
    /// <summary>
    /// 종류 (0. 없음 1. 구글 2. 애플 3. 원스토어)
    /// </summary>
    public eMarketType _type;
    /// <summary>
    /// 설정 이름
    /// </summary>
    public string _configName;
    /// <summary>
    /// 상품 값
    /// </summary>
    public string _productValue;
    /// <summary>
    /// 한국 원
    /// </summary>
    public string _KRW;
    /// <summary>
    /// 미국 달러
    /// </summary>
    public string _USD;
    /// <summary>
    /// 일본 엔
    /// </summary>
    public string _JPY;
}
