/*
 * Base item contract: id, name, color, stacking flag, read-only category and a use action.
 */
using UnityEngine;

public interface Item : ISerializable
{
    bool IsStackable { set; get; }
    string Id { get; set; }
    string Name { get; set; }
    string Color { get; set; }

    TypeItem TypeItem { get; }

    void UseItem();
}
