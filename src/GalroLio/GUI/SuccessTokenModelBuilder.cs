/*
 * Builds a SuccessTokenModel for one entity by reading its token state, plus its progress state if
 * present, from state sync, then looking up the token's manifest entry and category. Returns null
 * when the token state or the category cannot be found, and callers treat that as nothing to show.
 */
using FlatBuffers;
using engineflats;

namespace GalroLio.GUI {
	public static class SuccessTokenModelBuilder {
		public static SuccessTokenModel CreateSuccessTokenModel(uint id, SessionManager session) {
			//
			// Get token state
			//
			ByteBuffer tokenStateBuffer;
			if (!session.StateSync.TryGetStateOfObject(id, StateType.SuccessTokenStateType, out tokenStateBuffer)) {
				return null;
			}

			//
			// Get token progress state
			//
			ByteBuffer progressStateBuffer;
			float currentProgress = 0.0f;
			// Progress state is optional; without it, progress stays 0 and HasProgress is false.
			bool hasProgress = session.StateSync.TryGetStateOfObject(id, StateType.SuccessTokenProgressStateType, out progressStateBuffer);
			if (hasProgress) {
				SuccessTokenProgressState progressState = SuccessTokenProgressState.GetRootAsSuccessTokenProgressState(progressStateBuffer);
				currentProgress = progressState.CurrentProgress;
			}

			//
			// Get success token data
			//
			SuccessTokenState state = SuccessTokenState.GetRootAsSuccessTokenState(tokenStateBuffer);
			string identifier = state.Identifier;

			//
			// For multi-part tokens, strip the part suffix from the identifier to get the actual identifier
			//
			byte part = 0;
			// A digit at the end marks a part number, and the last two characters are dropped, so
			// an identifier like Token_2 gives Token with part 2.
			string lastCharacter = state.Identifier.Substring(state.Identifier.Length - 1, 1);
			if (byte.TryParse(lastCharacter, out part)) {
				identifier = state.Identifier.Substring(0, state.Identifier.Length - 2);
			}

			// Manifest lookups use the stripped identifier, so all parts of a token share one
			// manifest entry.
			SuccessTokenDataManifest.SuccessTokenManifest token = session.AssetDB.SuccessTokenData.GetSuccessTokenWithIdentifier(identifier);
			SuccessTokenDataManifest.SuccessCategoryManifest category;
			if (!session.AssetDB.SuccessTokenData.SuccessCategories.TryGetValue((uint)token.Category, out category)) {
				return null;
			}

			return new SuccessTokenModel(
				id,
				identifier, part,
				category.Order,
				token.Category, token.Title, token.Description,
				session.AssetCollection.Sprites.Find(token.Image), session.AssetCollection.Sprites.Find(category.IconAssetID),
				state.SuccessValue, state.AwardTime, state.DropTime,
				token, currentProgress, hasProgress
			);
		}
	}
}
