public partial class gameSystem
{
	/// <summary>
	/// Picks the acting party member's pose: motion 7 when any of the 40704 status bits is set or
	/// HP is below a fifth of max, otherwise the motion that motion_chg_chk returns; scr_hensu[269
	/// + slot] supplies the character number.
	/// </summary>
	private void btl_skl_motion_reset(gameSystem.GameLib app)
	{
		// Only party members act here: queue head below btl_ply_max and the 0x10 bit of
		// other_flg clear; otherwise the pose is left as is.
		if (app.btl_act_que_tbl[0] < app.btl_ply_max && (app.other_flg & 16) == 0)
		{
			if (this.skl_hatudou_motion_type[app.skillIdxSta] == 0)
			{
				// Integer division sets the threshold, so with hp_max 1000 the cut is 200 and HP
				// 199 selects motion 7.
				if ((app.btl_chr_stat[app.btl_act_que_tbl[0]] & 40704) != 0 || app.btl_chr_hp_write[app.btl_act_que_tbl[0]] < app.btl_chr_hp_max[app.btl_act_que_tbl[0]] / 5)
				{
					this.btl_animation_req(app.scr_hensu[269 + app.btl_act_que_tbl[0]], 7, 0f, 0);
				}
				else
				{
					this.btl_animation_req(app.scr_hensu[269 + app.btl_act_que_tbl[0]], this.motion_chg_chk(app, app.btl_act_que_tbl[0], 0), 0f, 0);
				}
			}
			else if ((app.btl_chr_stat[app.btl_act_que_tbl[0]] & 40704) != 0 || app.btl_chr_hp_write[app.btl_act_que_tbl[0]] < app.btl_chr_hp_max[app.btl_act_que_tbl[0]] / 5)
			{
				this.btl_animation_req(app.scr_hensu[269 + app.btl_act_que_tbl[0]], 7, 0f, 0);
			}
			else
			{
				this.btl_animation_req(app.scr_hensu[269 + app.btl_act_que_tbl[0]], this.motion_chg_chk(app, app.btl_act_que_tbl[0], 0), 0f, 0);
			}
		}
	}
	private void cha_btl_trans_obj_reset(gameSystem.GameLib app, int chr)
	{
	}
	private void cha_btl_trans_obj_set(gameSystem.GameLib app, int cha, int mode)
	{
	}
	/// <summary>
	/// Returns 1 if flg2 has any 2304 bit, chr_soubi_chk reports item 86, 104 or 279, or stat bit
	/// 32768 is set; otherwise 0.
	/// </summary>
	private int berserker_chk(gameSystem.GameLib app, int idx)
	{
		int result = 0;
		if ((app.btl_chr_flg2[idx] & 2304) != 0 || this.chr_soubi_chk(app, idx, 86) != 0 || this.chr_soubi_chk(app, idx, 104) != 0 || this.chr_soubi_chk(app, idx, 279) != 0 || (app.btl_chr_stat[idx] & 32768) != 0)
		{
			result = 1;
		}
		return result;
	}
	/// <summary>
	/// skl_no packs the partner number in bits 12–15 and skill index plus one in the low 12 bits,
	/// so 0x3005 gives partner 3 and skill 4; 0 means usable, 1 refused.
	/// </summary>
	private int brave_skill_use_chk(gameSystem.GameLib app, int skl_no, int mode)
	{
		int actorNo = app.scr_hensu[269 + app.btl_act_que_tbl[0]];
		int partnerNo = (short)(skl_no >> 12 & 15);
		short skillIdx = (short)((skl_no & 4095) - 1);
		int result = 1;
		int partnerIdx = this.btl_narabi_idx_get2(app, partnerNo);
		// With no partner found in the line-up, result stays 1 and the skill is refused.
		if (partnerIdx != -1)
		{
			if (mode == 0)
			{
				// Mode 0 checks SP.
				result = this.skill_use_chk(app, actorNo, skillIdx, app.btl_chr_sp_write[app.btl_act_que_tbl[0]], 1);
				if (result == 0)
				{
					partnerIdx = this.btl_narabi_idx_get(app, partnerNo);
					// Only the partner's check decides the result from here; the actor's pass just
					// lets it run.
					result = this.skill_use_chk(app, partnerNo, skillIdx, app.btl_chr_sp_write[partnerIdx], 1);
					// Partner must be alive, free of these states, not berserk, facing zero
					// vector, and scr_hensu[20] at least 156, or the skill is refused.
					if (app.btl_chr_hp_write[partnerIdx] <= 0 || (app.btl_chr_stat[partnerIdx] & 3072) != 0 || (app.btl_chr_flg2[partnerIdx] & 33554480) != 0 || this.berserker_chk(app, partnerIdx) != 0 || (app.btl_chr_flg[partnerIdx] & 4) != 0 || app.scr_hensu[20] < 156 || app.btl_chr_vector[partnerIdx] != 0)
					{
						result = 1;
					}
				}
			}
			else
			{
				// Any nonzero mode checks BP instead of SP.
				result = this.skill_use_chk(app, actorNo, skillIdx, app.btl_chr_bp_write[app.btl_act_que_tbl[0]], 1);
				if (result == 0)
				{
					partnerIdx = this.btl_narabi_idx_get(app, partnerNo);
					result = this.skill_use_chk(app, partnerNo, skillIdx, app.btl_chr_bp_write[partnerIdx], 1);
					if (app.btl_chr_hp_write[partnerIdx] <= 0 || (app.btl_chr_stat[partnerIdx] & 3072) != 0 || (app.btl_chr_flg2[partnerIdx] & 33554480) != 0 || this.berserker_chk(app, partnerIdx) != 0 || (app.btl_chr_flg[partnerIdx] & 4) != 0 || app.scr_hensu[20] < 156 || app.btl_chr_vector[partnerIdx] != 0)
					{
						result = 1;
					}
				}
			}
		}
		return result;
	}
	private void ran_critical_flash_req(gameSystem.GameLib app, int wait)
	{
		// The cast to byte keeps only the low 8 bits of wait.
		app.ran_critical_flash_wait = (byte)wait;
	}
	private void ran_critical_flash_chk(gameSystem.GameLib app)
	{
		// Counts down once per call; a wait of 1 fires on the first call after the request.
		if (app.ran_critical_flash_wait != 0)
		{
			app.ran_critical_flash_wait--;
			if (app.ran_critical_flash_wait == 0)
			{
				// Fires once per request, setting flag 512 and a 3-unit vibration.
				app.other_flg |= 512;
				this.vib_time_set(app, 3);
			}
		}
	}
}
