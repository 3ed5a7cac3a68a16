/*
 * Avatar-image contract: an image-type enum, plus a service that fetches one Texture2D for a user
 * GUID or a batch for an array of GUIDs, both as RSG promises.
 */
#pragma warning disable 

namespace LEGO.AvatarService
{

    public enum AvatarImageType 
    {
        Head = 0, 

        BigHead = 1, 

        Large = 2, 

    }

    public interface IAvatarService
    {
        

        RSG.IPromise<System.Collections.Generic.IEnumerable<UnityEngine.Texture2D>> FetchAvatarBatch(string[] userGuids, AvatarImageType avatarType);

        RSG.IPromise<UnityEngine.Texture2D> FetchAvatar(string userGuid, AvatarImageType avatarType);
    }
}
