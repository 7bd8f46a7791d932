using FlatBuffers;
using GalroLio.Backend;
using GalroLio.Console;
using GalroLio.Utilities;
using UnityEngine;
using engineflats;

namespace GalroLio.GUI
{
    /// <summary>
    /// Event that asks to assign a workplace to an AI logistics entity by tile index.
    /// </summary>
    public class SetAIWorkplaceEvent : IEvent
    {
        /// <summary> ID of the AI logistics equipment ContainerEntity these items and routes are attached to. </summary>
        uint _logisticsEntut;

        /// <summary> Destination port ID. </summary>
        byte _selectedTileIndex;

        /// <summary>
        /// Stores the values only; nothing is sent until DoEvent runs.
        /// </summary>
        public SetAIWorkplaceEvent(
            uint logisticsEntity,
            byte selectedTileIndex)
        {
            _logisticsEntut = logisticsEntity;
            _selectedTileIndex = selectedTileIndex;
        }

        /// <summary>
        /// Writes the message into the builder; Finish seals the buffer, so nothing more can be
        /// added to it afterwards.
        /// </summary>
        public void DoEvent(FlatBufferBuilder builder)
        {
            Offset<SetAIWorkplaceMessage> message =


                SetAIWorkplaceMessage.CreateSetAIWorkplaceMessage(builder,
                    _logisticsEntut,
                    _selectedTileIndex
                    );

            // Finishing at the message offset makes it the root object a reader sees.
            builder.Finish(message.Value);
        }
    }
}
