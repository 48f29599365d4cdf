/*
 * Describes one Open Graph action as an action type, an object type and a string parameter; the
 * setters are private, so the values are set only inside the class, as CreateChangeAvatar does,
 * and ToString formats all three.
 */
namespace TeenPatti.Facebook{
public class FbOpenGraphAction {
    public FbOpenGraphAction() {
    }

    public FbOpenGraphActionType ActionType { get; private set; }
    public FbOpenGraphObjectType ObjectType { get; private set; }
    public string Param { get; private set; }

    /// <summary>
    /// Builds a change-avatar action whose Param is the avatar id as a decimal string, so 12
    /// becomes "12".
    /// </summary>
    public static FbOpenGraphAction CreateChangeAvatar(int avatarId) {
        return new FbOpenGraphAction {
            ActionType = FbOpenGraphActionType.Change,
            ObjectType = FbOpenGraphObjectType.avatar,
            Param = avatarId.ToString()
        };
    }

    public override string ToString() {
        return string.Format("FbOpenGraphAction[actionType={0}, objectType={1}, param={2}]", ActionType, ObjectType, Param);
    }
}
}
