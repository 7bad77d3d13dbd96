using UnityEngine;

public partial class gameSystem
{
	//****************************************************************
	// ２Ｄ描画
	//****************************************************************
	// Textures by handle; an image slot (shared_data.all_img) holds the handle of its sheet.
	Texture2D[] g2d_tex_tbl = new Texture2D[512];

	private void deleteTexture2(int tex)
	{
		if (tex >= 0) {
			g2d_tex_tbl[tex] = null;
		}
	}

	private void image_delete(GameLib app, int slot)
	{
		if (shared_data.all_img[slot] != -1) {
			deleteTexture2(shared_data.all_img[slot]);
			shared_data.all_img[slot] = -1;
		}
	}
}
