namespace FenveNix.Components
{
    /// <summary>
    /// An item of the manager's tree: a named node with a parent and children.
    /// </summary>
    public interface IManagerEntity
    {
        string Name { get; set; }

        ManagerEntityCollection Children { get; }

        IManagerEntity Parent { get; set; }
    }
}
