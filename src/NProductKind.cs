/// <summary> Shop product ids of the summon products (the indices NShopInven lists). </summary>
public enum NProductKind
{
	/// <summary>
	/// Every value is the NShopInven index constant of the same product, so casting a kind to int
	/// gives its shop product id; those fields must stay compile-time constants for this enum to
	/// build.
	/// </summary>
	SummonHighHeroProduct_SingleFirstBuy_Free = NShopInven.m_HighHero_1_Free_Index,
	SummonHighHeroProduct_01 = NShopInven.m_HighHero_01_Index,
	SummonHighHeroProduct_10 = NShopInven.m_HighHero_10_Index,
	SummonLowHeroProduct_SingleFirstBuy_Free = NShopInven.m_LowHero_1_Free_Index,
	SummonLowHeroProduct_01 = NShopInven.m_NormalHero_01_Index,
	SummonLowHeroProduct_10 = NShopInven.m_NormalHero_10_Index,
	SummonHighItemProduct_SingleFirstBuy_Free = NShopInven.m_HighItem_1_Free_Index,
	SummonHighItemProduct_01 = NShopInven.m_HighItem_01_Index,
	SummonHighItemProduct_10 = NShopInven.m_HighItem_10_Index,
	SummonLowItemProduct_SingleFirstBuy_Free = NShopInven.m_LowItem_1_Free_Index,
	SummonLowItemProduct_01 = NShopInven.m_NormalItem_01_Index,
	SummonLowItemProduct_10 = NShopInven.m_NormalItem_10_Index,
	/// <summary>
	/// Devil summons have only single-purchase kinds here, with no free first buy and no ten-pack.
	/// </summary>
	SummonLowDevilProduct_01 = NShopInven.m_NormalDevil_01_Index,
	SummonHighDevilProduct_01 = NShopInven.m_HighDevil_01_Index,
}
