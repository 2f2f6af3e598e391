/*
 * Categories of shop goods; ShopDefine stores one in its GoodsType field.
 */
namespace table
{
	// Shop goods category.
	public enum GoodsType
	{
		WorkerGoods,
		ArenaGoods,
		CommonGoods,
		StardustGoods,
		FirstRecharge,
		MonthlyCard,
		Pack,
		WorkPack,
		CardPack,
	}
}
