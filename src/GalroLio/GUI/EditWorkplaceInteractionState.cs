/*
 * Runs the resize editor and the anchor editor on the same workplace as one interaction state.
 * SetWorkplace must come before activation. Activation starts both editors, each update runs the
 * resize editor before the anchor editor, and deactivation stops them in reverse order. The
 * reset-on-exit and cancel options apply only to the resize editor.
 */
using System;

namespace GalroLio.GUI
{
	public class EditWorkplaceInteractionState : IInteractionState
	{
		private EditWorkplaceDimensions _editDimensions;
		private EditWorkplaceAnchor _editAnchor;

		public EditWorkplaceInteractionState(SessionManager session)
		{
			_editDimensions = new EditWorkplaceDimensions(session);
			_editAnchor = new EditWorkplaceAnchor(session);
		}

		public void SetWorkplace(WorkplaceStateRepresentation workplace)
		{
			_editDimensions.SetWorkplaceToEdit(workplace);
			_editAnchor.SetWorkplaceToEdit(workplace);
		}

		public void DontResetWorkplaceOnExitState()
		{
			_editDimensions.DontResetWorkplaceOnExitState();
		}
		public void SetCancelAction(Action action)
		{
			_editDimensions.SetCancelAction(action);
		}

		void IState.Activate()
		{
			_editDimensions.StartEditing();
			_editAnchor.StartEditing();
		}

		void IState.Deactivate()
		{
			_editAnchor.StopEditing();
			_editDimensions.StopEditing();
		}

		void IState.DoUpdate()
		{
			_editDimensions.Update();
			_editAnchor.Update();
		}
	}
}
