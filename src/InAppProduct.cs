/// <summary>
/// A store product as the candy shop shows it.
/// </summary>
public class InAppProduct
{
    public InAppProduct(string localizedPrice)
    {
        LocalizedPrice = localizedPrice;
    }

    public string LocalizedPrice { get; private set; }
}
