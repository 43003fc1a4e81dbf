/*
 * Wraps a WPF pixel shader effect that samples an input brush and passes one float, Factor, to
 * shader constant register 0. The static constructor loads the shader bytecode once, from an
 * embedded resource named after the type's full name, into a single shared PixelShader. Each
 * instance assigns that shared shader and then pushes its current property values to it.
 */
using System.ComponentModel;
using System.Windows.Media;
using System.Windows;

// ReSharper disable once CheckNamespace
namespace FendeVel.Utilities.Shaders {
    public class GrayScale : System.Windows.Media.Effects.ShaderEffect {
        [Browsable(false)]
        public Brush Input {
            get => (Brush)GetValue(InputProperty);
            set => SetValue(InputProperty, value);
        }

        /// <summary>Свойство зависимости для входной кисти</summary>
        public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(GrayScale), 0);

        /// <summary>
        /// Defaults to 1. Each change is copied to shader constant register 0 by the callback.
        /// </summary>
        public float Factor {
            get => (float)GetValue(FactorProperty);
            set => SetValue(FactorProperty, value);
        }

        /// <summary>Свойство зависимости для коэффициента расчёта</summary>
        public static readonly DependencyProperty FactorProperty = DependencyProperty.Register(nameof(Factor), typeof(float), typeof(GrayScale), new UIPropertyMetadata(1f, PixelShaderConstantCallback(0)));

        private static readonly System.Windows.Media.Effects.PixelShader __PixelShader = new();

        static GrayScale() {
            using var stream = typeof(GrayScale).Assembly.GetManifestResourceStream(typeof(GrayScale).FullName);
            __PixelShader.SetStreamSource(stream);
        }

        public GrayScale() {
            PixelShader = __PixelShader;

            // Sends the initial values so the shader receives them before any property changes.
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(FactorProperty);
        }
    }
}
