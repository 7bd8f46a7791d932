/* Stand-in for the game's native backend library DLLInterface: every entry point forwards to a handler registered by the managed stand-in. */
#include <stdint.h>
#include <stddef.h>

/* Handler slots, in the order the managed stand-in passes them to RegisterHandlers. */
enum
{
    H_StartBackend,
    H_CloseBackend,
    H_LocalPlayerConnect,
    H_LocalPlayerDisconnect,
    H_SendToBackend,
    H_ReceiveFromBackend,
    H_HandleLocalHttpRequest,
    H_InitializePlatform,
    H_UpdatePlatform,
    H_ShutdownPlatform,
    H_StartSavegameEnumeration,
    H_GetSavegameName,
    H_GetSavegamePlaytimeDays,
    H_GetSavegameSaveTimePoint,
    H_EndSavegameEnumeration,
    H_DeleteSavegame,
    H_SavegameExists,
    H_GetPlatformLanguage,
    H_IsHighscoreBusy,
    H_UseHighscoreTable,
    H_GetTotalNumberOfEntries,
    H_DownloadEntries,
    H_NumberOfDownloadedEntries,
    H_GetHighscoreEntryRank,
    H_GetHighscoreEntryScore,
    H_IsHighscoreEntryCurrentPlayer,
    H_GetHighscoreEntryName,
    H_GetHighscoreEntryImage,
    H_ActivateProfile,
    H_RemoveProfile,
    H_SaveActiveProfile,
    H_GetActiveProfile,
    H_HasProfile,
    H_SetProfileValue,
    H_GetProfileValue,
    H_HasProfileValue,
    H_HasPreorderDLC,
    H_Count
};

static void* handlers[H_Count];

/* The one extra export: the managed stand-in hands over its handlers; until then every call answers 0/empty. */
void RegisterHandlers(void* const* table, int32_t count)
{
    for (int32_t i = 0; i < H_Count; i++)
    {
        handlers[i] = i < count ? table[i] : NULL;
    }
}

#define HANDLER(name, type) ((type)handlers[H_##name])

/* lifecycle */

void StartBackend(const char* savegame, int32_t singleSave, const char* mod, int32_t remote, int32_t load)
{
    if (handlers[H_StartBackend])
        HANDLER(StartBackend, void (*)(const char*, int32_t, const char*, int32_t, int32_t))(savegame, singleSave, mod, remote, load);
}

void CloseBackend(void)
{
    if (handlers[H_CloseBackend])
        HANDLER(CloseBackend, void (*)(void))();
}

void LocalPlayerConnect(void)
{
    if (handlers[H_LocalPlayerConnect])
        HANDLER(LocalPlayerConnect, void (*)(void))();
}

void LocalPlayerDisconnect(void)
{
    if (handlers[H_LocalPlayerDisconnect])
        HANDLER(LocalPlayerDisconnect, void (*)(void))();
}

/* traffic */

void SendToBackend(void* messages, int32_t size)
{
    if (handlers[H_SendToBackend])
        HANDLER(SendToBackend, void (*)(void*, int32_t))(messages, size);
}

void ReceiveFromBackend(uint8_t** buffer, int32_t* size)
{
    if (handlers[H_ReceiveFromBackend])
    {
        HANDLER(ReceiveFromBackend, void (*)(uint8_t**, int32_t*))(buffer, size);
        return;
    }
    *buffer = NULL;
    *size = 0;
}

const char* HandleLocalHttpRequest(const char* url)
{
    if (handlers[H_HandleLocalHttpRequest])
        return HANDLER(HandleLocalHttpRequest, const char* (*)(const char*))(url);
    return NULL;
}

/* platform */

int32_t InitializePlatform(void)
{
    if (handlers[H_InitializePlatform])
        return HANDLER(InitializePlatform, int32_t (*)(void))();
    return 0;
}

void UpdatePlatform(void)
{
    if (handlers[H_UpdatePlatform])
        HANDLER(UpdatePlatform, void (*)(void))();
}

void ShutdownPlatform(void)
{
    if (handlers[H_ShutdownPlatform])
        HANDLER(ShutdownPlatform, void (*)(void))();
}

int32_t GetPlatformLanguage(void)
{
    if (handlers[H_GetPlatformLanguage])
        return HANDLER(GetPlatformLanguage, int32_t (*)(void))();
    return 0;
}

/* savegames */

int32_t StartSavegameEnumeration(void)
{
    if (handlers[H_StartSavegameEnumeration])
        return HANDLER(StartSavegameEnumeration, int32_t (*)(void))();
    return 0;
}

const char* GetSavegameName(int32_t index)
{
    if (handlers[H_GetSavegameName])
        return HANDLER(GetSavegameName, const char* (*)(int32_t))(index);
    return NULL;
}

float GetSavegamePlaytimeDays(int32_t index)
{
    if (handlers[H_GetSavegamePlaytimeDays])
        return HANDLER(GetSavegamePlaytimeDays, float (*)(int32_t))(index);
    return 0.0f;
}

int32_t GetSavegameSaveTimePoint(int32_t index)
{
    if (handlers[H_GetSavegameSaveTimePoint])
        return HANDLER(GetSavegameSaveTimePoint, int32_t (*)(int32_t))(index);
    return 0;
}

void EndSavegameEnumeration(void)
{
    if (handlers[H_EndSavegameEnumeration])
        HANDLER(EndSavegameEnumeration, void (*)(void))();
}

int32_t DeleteSavegame(const char* filename)
{
    if (handlers[H_DeleteSavegame])
        return HANDLER(DeleteSavegame, int32_t (*)(const char*))(filename);
    return 0;
}

int32_t SavegameExists(const char* name)
{
    if (handlers[H_SavegameExists])
        return HANDLER(SavegameExists, int32_t (*)(const char*))(name);
    return 0;
}

/* highscores */

int32_t IsHighscoreBusy(void)
{
    if (handlers[H_IsHighscoreBusy])
        return HANDLER(IsHighscoreBusy, int32_t (*)(void))();
    return 0;
}

void UseHighscoreTable(const char* highscoreTableName, int32_t requestType)
{
    if (handlers[H_UseHighscoreTable])
        HANDLER(UseHighscoreTable, void (*)(const char*, int32_t))(highscoreTableName, requestType);
}

int32_t GetTotalNumberOfEntries(void)
{
    if (handlers[H_GetTotalNumberOfEntries])
        return HANDLER(GetTotalNumberOfEntries, int32_t (*)(void))();
    return 0;
}

int32_t DownloadEntries(int32_t fromPlace, int32_t toPlace)
{
    if (handlers[H_DownloadEntries])
        return HANDLER(DownloadEntries, int32_t (*)(int32_t, int32_t))(fromPlace, toPlace);
    return 0;
}

int32_t NumberOfDownloadedEntries(void)
{
    if (handlers[H_NumberOfDownloadedEntries])
        return HANDLER(NumberOfDownloadedEntries, int32_t (*)(void))();
    return 0;
}

int32_t GetHighscoreEntryRank(int32_t index)
{
    if (handlers[H_GetHighscoreEntryRank])
        return HANDLER(GetHighscoreEntryRank, int32_t (*)(int32_t))(index);
    return 0;
}

int32_t GetHighscoreEntryScore(int32_t index)
{
    if (handlers[H_GetHighscoreEntryScore])
        return HANDLER(GetHighscoreEntryScore, int32_t (*)(int32_t))(index);
    return 0;
}

int32_t IsHighscoreEntryCurrentPlayer(int32_t index)
{
    if (handlers[H_IsHighscoreEntryCurrentPlayer])
        return HANDLER(IsHighscoreEntryCurrentPlayer, int32_t (*)(int32_t))(index);
    return 0;
}

const char* GetHighscoreEntryName(int32_t index)
{
    if (handlers[H_GetHighscoreEntryName])
        return HANDLER(GetHighscoreEntryName, const char* (*)(int32_t))(index);
    return NULL;
}

const void* GetHighscoreEntryImage(int32_t index)
{
    if (handlers[H_GetHighscoreEntryImage])
        return HANDLER(GetHighscoreEntryImage, const void* (*)(int32_t))(index);
    return NULL;
}

/* profiles */

void ActivateProfile(int32_t profileIndex)
{
    if (handlers[H_ActivateProfile])
        HANDLER(ActivateProfile, void (*)(int32_t))(profileIndex);
}

void RemoveProfile(int32_t profileIndex)
{
    if (handlers[H_RemoveProfile])
        HANDLER(RemoveProfile, void (*)(int32_t))(profileIndex);
}

void SaveActiveProfile(void)
{
    if (handlers[H_SaveActiveProfile])
        HANDLER(SaveActiveProfile, void (*)(void))();
}

int32_t GetActiveProfile(void)
{
    if (handlers[H_GetActiveProfile])
        return HANDLER(GetActiveProfile, int32_t (*)(void))();
    return 0;
}

int32_t HasProfile(int32_t profileIndex)
{
    if (handlers[H_HasProfile])
        return HANDLER(HasProfile, int32_t (*)(int32_t))(profileIndex);
    return 0;
}

int32_t SetProfileValue(const char* key, const char* value)
{
    if (handlers[H_SetProfileValue])
        return HANDLER(SetProfileValue, int32_t (*)(const char*, const char*))(key, value);
    return 0;
}

const char* GetProfileValue(const char* key, const char* defaultValue)
{
    if (handlers[H_GetProfileValue])
        return HANDLER(GetProfileValue, const char* (*)(const char*, const char*))(key, defaultValue);
    return NULL;
}

int32_t HasProfileValue(const char* key)
{
    if (handlers[H_HasProfileValue])
        return HANDLER(HasProfileValue, int32_t (*)(const char*))(key);
    return 0;
}

/* dlc */

int32_t HasPreorderDLC(void)
{
    if (handlers[H_HasPreorderDLC])
        return HANDLER(HasPreorderDLC, int32_t (*)(void))();
    return 0;
}
