/*
 * Holds a single name, set through the constructor or the property.
 */
namespace Remember
{
    public class Constraint
    {
        public string Name { get; set; }
        public Constraint(string name)
        {
            Name = name;
        }
    }
}
