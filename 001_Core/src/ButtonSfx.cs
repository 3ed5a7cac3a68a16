/*
 * Plays clickSound through the sound module on every pointer down on this object unless it is
 * SoundId.Invalid; the module is looked up once in Awake.
 */
using UnityEngine;

using UnityEngine.EventSystems;

using Core.DataTypes;
using Core.Interface;
using Modules.Sound;

// USED TO TRIGGER AN OPTIONAL SFX ON A BUTTON
public class ButtonSfx : MonoBehaviour, IPointerDownHandler
{
    [SerializeField, IdFromDatabase(typeof(SoundId))]
    private SoundId clickSound = new SoundId("btn_primary");

    private ISoundModule soundModule;
    void Awake() {
        soundModule = GameEngine.Module<ISoundModule>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if(clickSound != SoundId.Invalid)
            soundModule.PlaySound(clickSound, null, null);
    }
}
