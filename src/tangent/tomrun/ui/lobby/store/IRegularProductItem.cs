using tangent.tomrun.data;

namespace tangent.tomrun.ui.lobby.store
{
	/// <summary>
	/// A store row that shows one product (RegularProductList, RunningProductList).
	/// </summary>
	public interface IRegularProductItem
	{
		void SetData(ProductData objData);
	}
}
