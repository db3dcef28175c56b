using UnityEngine.EventSystems;

/// <summary>
/// Told by a dragged card once its drag has ended.
/// </summary>
public interface IHasChanged : IEventSystemHandler
{
    void HasChanged();
}
