using UnityEngine;

//автоматическое самоуничтожение эффекта
public class FXAutoDestroy : MonoBehaviour
{
    private ParticleSystem ps;
   
    //----------------------------------
    //        ОСНОВНЫЕ МЕТОДЫ
    //----------------------------------

    void Awake() {
		ps = GetComponent<ParticleSystem>();
	}


    void Update()
    {
        //если эффект не проигрывается - удалаяем объект
        if (!ps.IsAlive ()) {
			Object.Destroy (this.gameObject);
		}
    }
}
