/*
 * Skill-button guide and its tip. The guide sizes and places op over the battle UI's skill button
 * and then creates the tip. The tip mirrors op, adds a GuideHand and replaces its "skill" graph's
 * display with an instantiated effect prefab. Which prefab, and at what scale, depends on whether
 * BattleCtrl reports a robot in use.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class GuideUI_Battle_Skill : GuideUI_Battle
    {
        public GGraph op { get; private set; }

        public GuideUI_Battle_Skill() : base("GuideUI_Battle_Skill") {
            
        }

        public override void onUIComlete()
        {
            GObject btnSkill = BattleUI.inst.btnSkill.obj;

            op = GetChild("op").asGraph;
            // The button's position is lifted out of its parent's space into global space, then
            // brought into op's parent space, so both line up on screen.
            op.xy = op.parent.GlobalToLocal(btnSkill.parent.LocalToGlobal(btnSkill.xy));
            op.size = btnSkill.size;

            tip = new GuideUI_Battle_SkillTip(this);
            base.onUIComlete();
        }
    }

    public class GuideUI_Battle_SkillTip : GuideBaseUITip<GuideUI_Battle_Skill>
    {
        Transition handHit;

        public GuideUI_Battle_SkillTip(GuideUI_Battle_Skill guideUI) : base("GuideUI_Battle_SkillTip", guideUI)
        {
        }

        public override void onUIComlete()
        {
            GGraph op = GetChild("op").asGraph;
            op.alpha = 0;
            op.size = guideUI.op.size;
            op.xy = op.parent.GlobalToLocal(guideUI.op.parent.LocalToGlobal(guideUI.op.xy));

            AddComp<GuideHand>(new GuideHand(GetChild("hand"), true));

            GGraph effect = GetChild("skill").asGraph;
            
            // The robot case uses Robot_home at scale 160 and also shows the robot lab's
            // description; otherwise it uses Effect_Skill_Hole at scale 80, and desc keeps its
            // authored text.
            if (BattleCtrl.inst.isUsingRobot)
            {
                GameCtrl.inst.GetEffectPrefab("Robot_home", delegate (GameObject prefab) {
                    var go = UnityEngine.Object.Instantiate(prefab);
                    go.transform.localPosition = new Vector3(0, 0, 1000);
                    go.transform.localScale = Vector3.one * 160;

                    effect.SetPivot(0.5f, 0.5f);
                    // The graph's own display object is disposed before the GoWrapper takes its
                    // place, and the graph becomes visible only once the prefab callback has run.
                    effect.displayObject.Dispose();
                    effect.SetNativeObject(new GoWrapper(go));

                    effect.visible = true;
                });

                GetChild("desc").text = PlayerLab.Robot.lab.desc;
            }
            else {
                GameCtrl.inst.GetBattleEffectPrefab("Effect_Skill_Hole", delegate (GameObject prefab) {
                    var go = UnityEngine.Object.Instantiate(prefab);
                    go.transform.localPosition = new Vector3(0, 0, 1000);
                    go.transform.localScale = Vector3.one * 80;

                    effect.SetPivot(0.5f, 0.5f);
                    effect.displayObject.Dispose();
                    effect.SetNativeObject(new GoWrapper(go));

                    effect.visible = true;
                });
            }            

            base.onUIComlete();
        }
    }
}
