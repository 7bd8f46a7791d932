/*
 * Gives each backend request kind a fixed ushort number. The values run from 0 to 29, then from 31
 * to 33, then from 115 to 122. The numbers 30 and 34 to 114 have no member, so casting one of them
 * gives an unnamed value. Code that stores or compares the raw number depends on it, so an
 * existing member's number must stay the same.
 */
namespace GalroLio.Backend
{
    public enum RequestType : ushort
    {
        CanBuildRequest = 0,
        InventoryTransferRequest = 1,
        InventoryAutoTransferRequest = 2,
        GetItemsForSaleRequest = 3,
        MovementChangeRequest = 4,
        SaveGameRequest = 5,
        CanPlaceWorkplaceRequest = 6,
        GetSavegamesRequest = 7,
        SwapWithHandSlotRequest = 8,
        TakeFromHandSlotRequest = 9,
        PutIntoHandSlotRequest = 10,
        CreateNewLogisticsLinkRequest = 11,
        CreateJobBatchRequest = 12,
        RemoveJobBatchRequest = 13,
        ConfigureJobBatchRequest = 14,
        AddJobToQueueRequest = 15,
        RemoveJobFromQueueRequest = 16,
        AddSubordinateWorkplaceRequest = 17,
        RemoveSubordinateWorkplaceRequest = 18,
        CanCustomizeWorkplaceRequest = 19,
        AdvanceBlueprintPhaseRequest = 20,
        SwitchPalletModeRequest = 21,
        CanStartConveyorBeltRequest = 22,
        StartConveyorBeltRequest = 23,
        MaxAddConveyorSegmentsRequest = 24,
        RemoveLastConveyorSegment = 25,
        InventoryGroupItemsRequest = 26,
        SetLogisticsRule = 27,
        HireEmployeeRequest = 28,
        CreateLogisticsReservationRequest = 29,
        /// <summary>
        /// Number 30 is skipped here, so a raw value of 30 matches no named member.
        /// </summary>
        BreakLogisticsConnectionRequest = 31,
        ChangeBandwidthRequest = 32,
        ChangePriorityRequest = 33,
        /// <summary>
        /// The numbering jumps here from 33 to 115.
        /// </summary>
        ExecuteScriptMessage = 115,
        ExecuteScriptFileMessage = 116,
        CanEntityBeMovedRequest = 117,
        CanModuleBePlacedInBlueprintGrid = 118,
        CanModuleBeMovedInBlueprintGrid = 119,
        CreateBatchedLogisticsConnection = 120,
        BatchedLogisticsConnectionResult = 121,
        BreakAllConnectionsRequest = 122,
    }
}
