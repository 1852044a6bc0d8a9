/// <summary>
/// The steps of a logistic chain, in chain order; LogisticChain relies on the values being
/// consecutive.
/// </summary>
public enum LogisticStep
{
    Supplier,
    Manufacturer,
    Distributor,
    Customer
}
