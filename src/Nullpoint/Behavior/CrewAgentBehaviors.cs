/*
 * Drives a crew entity's commands. Each Command method turns a player order into a CommandAction,
 * or a chain that moves first and then acts, and installs it through
 * CurrentCommandAction.Override. Start chooses the first action from the acquisition and deploy
 * state and subscribes to DunGen tile changes to report main-path depth. Using an item on another
 * agent takes two steps: CommandUseInventoryItem stores the slot and enters a use-on input mode,
 * then CommandUseItemOnAgent consumes the slot or CancelUseItemOnAgentCommand clears it. targetIEO
 * holds the current interaction target, so a repeated order on it is ignored until ReleaseIEO
 * clears it.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.UI;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Inventory;
using DunGen;

namespace RENNOTIA.Nullpoint.Behavior {
    [RequireComponent(typeof(CompoundEntity))]
    [RequireComponent(typeof(DungenCharacter))]

	/*
	 * Defines the default behaviors for entities classified as Crew
	 */
	public class CrewAgentBehaviors : BasicBehaviors
	{
		private DungenCharacter dungenCharacter;
		/// <summary>
		/// Has effect only together with the bypass argument of CommandMoveAndDeploy;
		/// EnterDeployAction receives true only when both are true.
		/// </summary>
		public bool bypassStationaryRedeployPenalty = true;

		/// <summary>
		/// Last interactable ordered through CommandInteract or CommandPickup, compared with new
		/// orders so one already in progress is not issued again.
		/// </summary>
		private IEO targetIEO;
		/// <summary>
		/// Slot held between CommandUseInventoryItem and CommandUseItemOnAgent; null means no
		/// use-on is pending.
		/// </summary>
		private InventorySlot slotToUseOnAgent;

		protected override void Start()
		{
			// The starting action depends on acquisition state, so an entity that is not yet
			// acquired begins by cowering.
			CurrentCommandAction = GetDefaultCommandAction();
			CurrentCommandAction.Start();

			dungenCharacter = Entity.dungenCharacter;
			dungenCharacter.OnTileChanged += OnTileChanged;
			base.Start();
		}

		private void OnTileChanged(DungenCharacter character, Tile previousTile, Tile newTile)
		{
			// Progress is logged only for acquired crew entering a main-path tile; side branches
			// and unacquired entities report nothing.
			if(Entity.crewAcquisition.acquired && newTile.Placement.IsOnMainPath)
			{
				LevelDirector.Instance.LogMapProgress(newTile.Placement.NormalizedPathDepth);
			}
		}

		public override CommandAction GetDefaultCommandAction()
		{
			// Crew that are acquired or being acquired hold a deployment facing their current
			// forward when deployed and idle otherwise; every other entity gets CowerAction.
			if (Entity.crewAcquisition.acquired || Entity.crewAcquisition.acquireInProcess)
			{
				return
					Entity.agent.MoveState == MovableAgent.MoveStateType.Deployed ?
						(CommandAction)new DeployAction(this, transform.forward) :
						(CommandAction)new CrewIdleAction(this);
			}
			return new CowerAction(this);
		}

		public override void CommandAttack(Transform newTarget)
		{
            // The aim point is the target's attack-center transform when it has one, otherwise the
            // clicked transform; a melee weapon then replaces it with the entity's Position.
            TargetEntity = newTarget.GetComponent<DestructableEntity>();
            Target = null;
			if (TargetEntity != null && TargetEntity.attackCenterMod != null)
			{
				Target = TargetEntity.attackCenterMod.center;
			}
            if(Target == null)
            {
                Target = newTarget;
            }

			WeaponModule wepMod = Entity.weaponMod;
			if(TargetEntity != null && wepMod.Weapon != null && wepMod.Weapon.IsMelee)
			{
				Target = TargetEntity.Position;
			}

            // Deployed with a weapon: a target beyond max range moves the agent's move target to a
            // point at the weapon's MaxRange from the target and chains a move and then an attack,
            // while an in-range target gets DeployedAttackAction. Deployed without a weapon, the
            // order changes nothing.
            if(Entity.agent.MoveState == MovableAgent.MoveStateType.Deployed)
            {
                if(wepMod.Weapon != null)
                {
                    if (TargetEntity != null && !wepMod.IsTargetWithinMaxRange(TargetEntity.Position))
                    {
                        Entity.agent.target.position = Entity.agent.GetPositionFromTargetAtRange(TargetEntity.Position, wepMod.Weapon.Item.MaxRange);
                        CurrentCommandAction.Override(CommandAction.CreateChain(
                            new MoveAction(this), 
                            new AttackTargetAction(this)));
                    }
                    else
                    {
                        CurrentCommandAction.Override(new DeployedAttackAction(this));
                    }
                }
            }
            else
            {
                // When not deployed, AttackTargetAction is used whatever weapon is held.
                CurrentCommandAction.Override(new AttackTargetAction(this));
            }
		}

		public void CommandUseInventoryItem(InventorySlot slot)
		{
			Debug.Log("CommandUseInventoryItem");
			ConsumableItem consumable = slot.Item as ConsumableItem;

			// Items that are not consumables are ignored.
			if (consumable != null)
			{
				// Items usable on others wait for a recipient picked in the use-on input mode; all
				// other consumables apply to this entity at once.
				if(consumable.canBeUsedOnOthers)
				{
					slotToUseOnAgent = slot;
					CrewInputController.current.EngageUseOnMode(this, slot.Item.Icon);
				}
				else
				{
					__UseInventoryItem(slot, consumable);
				}
			}
		}

		/// <summary>
		/// Clears the pending slot first; if Use returns null, the current action keeps running.
		/// </summary>
		private void __UseInventoryItem(InventorySlot slot, ConsumableItem consumableItem)
		{
			slotToUseOnAgent = null;
			var action = consumableItem.Use(Entity, slot);
			if(action != null)
			{
				CurrentCommandAction.Override(action);
			}
			return;
		}

		public void CommandDropInventoryItem(InventorySlot slot)
		{
            if(Entity.agent.MoveState == MovableAgent.MoveStateType.Deployed)
            {
                CurrentCommandAction.Override(new DeployedDropItemAction(this, slot));
            }
            else
            {
                CurrentCommandAction.Override(new DropItemAction(this, slot));
            }
		}

		public void CommandUseItemOnAgent(CompoundEntity recipient)
		{
			if(recipient == null)
			{
				ActionDebugger.Log(this, this, "'{0}' received UseItemOn command with (null)", this.RichTextName);
				return;
			}

			// Dead recipients are refused; a recipient without a health module passes this check.
			if(recipient.healthMod && recipient.healthMod.IsDead())
			{
				ActionDebugger.Log(this, this, "'{0}' is dead", recipient.RichTextName);
				return;
			}

			if (slotToUseOnAgent == null || slotToUseOnAgent.Item == null)
			{
				ActionDebugger.Log(this, this, "'{0}' has no slot to use on the targeted agent, or the slot's item is null", this.RichTextName);
				return;
			}

			var consumableItem = slotToUseOnAgent.Item as ConsumableItem;

			// Picking oneself as the recipient works like direct use.
			if (recipient == Entity)
			{
				__UseInventoryItem(slotToUseOnAgent, consumableItem);
			}
			else 
			{
				var crewAgentPos = transform.position;
				var recipientPos = recipient.transform.position;

				// Points the agent's move target at the recipient before any chained MoveAction is
				// created.
				Entity.agent.target.position = recipientPos;

				var consumableAction = consumableItem.UseOn(Entity, slotToUseOnAgent, recipient);
                // On a null result nothing is overridden, although the move target has already
                // been changed.
                if (consumableAction == null) { return; }

				// Squared distances are compared: with useOnRadius 2, agents 1.5 apart give 2.25 ≤
				// 4 and the item is used at once, while agents 3 apart give 9 and a MoveAction is
				// chained first.
				Entity.agent.ActivateTargetVisuals(false,true);
				// Feet to feet distance
				if ((crewAgentPos - recipientPos).sqrMagnitude <= consumableItem.useOnRadius * consumableItem.useOnRadius)
				{
					// Give it right away
					CurrentCommandAction.Override(consumableAction);
				}
				else
				{
					// Run over first, then give it off.
					CurrentCommandAction.Override(CommandAction.CreateChain(
						new MoveAction(this),
						consumableAction
					));
				}
			}
		}

		public void CancelUseItemOnAgentCommand()
		{
			// With the slot null, a later CommandUseItemOnAgent call logs and returns.
			slotToUseOnAgent = null;
			CrewInputController.current.ClearUseOnMode();
		}

		/// <summary>
		/// A null slotPreference means no specific receiving slot and is logged as "general".
		/// </summary>
		public void CommandTradeInventoryItem(int slotId, CompoundEntity recipient, int? slotPreference)
		{
			if(recipient == null)
			{
				ActionDebugger.Log(this, this, "'{0}' received Trade command with (null)", this.RichTextName);
				return;
			}
			ActionDebugger.Log(this, this, "'{0}' received Trade command with '{1}' slot {2} -> {3}", this.RichTextName, recipient.RichTextName, slotId, slotPreference.HasValue ? slotPreference.Value.ToString() : "general");

			if(recipient.healthMod && recipient.healthMod.IsDead())
			{
				ActionDebugger.Log(this, this, "'{0}' is dead", recipient.RichTextName);
				return;
			}

			var recipientInventory = recipient.inventory;
			if(recipientInventory == null)
			{
				ActionDebugger.Log(this, this, "'{0}' has no inventory", recipient.RichTextName);
				return;
			}

			var crewAgentPos = transform.position;
			var recipientPos = recipient.transform.position;

			// Same range rule as item use, but TRADE_RANGE_SQR is already squared.
			Entity.agent.target.position = recipientPos;

			// Feet to feet distance
			if ((crewAgentPos - recipientPos).sqrMagnitude <= TradeAction.TRADE_RANGE_SQR)
			{
				// Give it right away
				CurrentCommandAction.Override(new TradeAction(this, slotId, recipient, recipientInventory, slotPreference));
			}
			else 
			{
				// Run over first, then give it off.
				CurrentCommandAction.Override(CommandAction.CreateChain(
					new MoveAction(this),
					new TradeAction(this, slotId, recipient, recipientInventory, slotPreference)
				));
			}
		}

		public void ReleaseIEO(IEO ieo)
		{
			ActionDebugger.Log(this, this, "Attempting to release IEO '{0}'. Target IEO is '{1}'.", 
				ieo != null ? ieo.RichTextName : "Null", 
				targetIEO != null ? targetIEO.RichTextName : "Null");
			// Clears only when the released IEO is the current target, so releasing an older
			// target cannot wipe a newer one.
			if (ieo != null && ieo == targetIEO)
			{
				targetIEO = null;
			}
		}

		public void CommandInteract(IEO newTarget)
		{
			// A repeat order on an IEO this entity is already interacting with is ignored, so the
			// running interaction is not restarted.
			if (targetIEO != null && targetIEO.IsInteracting(Entity) && newTarget == targetIEO)
			{
				return;
			}
			ActionDebugger.Log(this, this, "'{0}' received Interact command with '{1}'", this.RichTextName, newTarget.RichTextName);

			Entity.agent.target.position = newTarget.InteractPosition;
			targetIEO = newTarget;

			if (newTarget.IsInRange(transform))
			{
				CurrentCommandAction.Override(new InteractAction(this, newTarget));
			}
			else
			{
				CurrentCommandAction.Override(CommandAction.CreateChain(
					new MoveToInteractPositionAction(this, newTarget),
					new InteractAction(this, newTarget)
				));
			}
		}

		public void CommandPickup(PickupIEO newTarget)
        {
			if(targetIEO != null && newTarget == targetIEO && targetIEO.IsInteracting(Entity)) { return; }
			ActionDebugger.Log(this, this, "'{0}' received CommandPickup command with '{1}'", this.RichTextName, newTarget.RichTextName);

			Entity.agent.target.position = newTarget.InteractPosition;
			targetIEO = newTarget;
			// Unlike CommandInteract, a deployed crew member always goes through
			// MoveToInteractPositionAction, even when in range.
			if(newTarget.IsInRange(transform) && Entity.agent.MoveState != MovableAgent.MoveStateType.Deployed)
			{
				CurrentCommandAction.Override(new PickupAction(this, newTarget));
			}
			else
			{
				CurrentCommandAction.Override(CommandAction.CreateChain(
					new MoveToInteractPositionAction(this, newTarget),
					new PickupAction(this, newTarget)));
			}
        }

        public void CommandDeployInPlace(Vector3 orientDirection)
        {
            RENNOTIA.Nullpoint.Modules.MovableAgent agent = Entity.agent;
            // Moves to where it already stands; bypass is true only if the agent was already
            // deployed.
            agent.target.position = agent.GetFeetPosition();
            CommandMoveAndDeploy(orientDirection, agent.MoveState == MovableAgent.MoveStateType.Deployed);
		}

		public void CommandMoveAndDeploy(Vector3 orientDirection, bool bypass = false)
		{
			// Always moves, then enters deployment, then holds the deployed stance facing
			// orientDirection.
			CurrentCommandAction.Override(CommandAction.CreateChain(
				new MoveAction(this),
				new EnterDeployAction(this, orientDirection, bypassStationaryRedeployPenalty && bypass),
				new DeployAction(this, orientDirection)
			));
		}

        public override string LogState()
        {
			// Reports the name of the running command action.
			return CurrentCommandAction.RichTextName;
        }
	}
}
